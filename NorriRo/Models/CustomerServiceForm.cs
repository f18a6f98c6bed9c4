/*
 * Plain data record pairing a double idkey and an int valuekey with title, department and problem
 * text.
 */
namespace NorriRo.Models
{
    public class CustomerServiceForm
    {
        public double idkey { get; set; }
        public int valuekey { get; set; }
        public string title { get; set; }
        public string department { get; set; }
        public string problem { get; set; }
    }
}
