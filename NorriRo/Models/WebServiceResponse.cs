/*
 * The proxy's reply as Tools reads it: the rows in body, a message, and whether the call worked.
 */
using System.Collections.Generic;

namespace NorriRo.Models
{
    public class WebServiceResponse<T>
    {
        public List<T> body { get; set; }
        public string message { get; set; }
        public bool successful { get; set; }
    }
}
