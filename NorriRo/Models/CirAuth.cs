/*
 * InformixPreAuth with extra text and count fields, plus its own detail and comment lists.
 */
using System.Collections.Generic;

namespace NorriRo.Models
{
    public class CirAuth: InformixPreAuth
    {
        public string anestesia { get; set; }
        public string admision { get; set; }
        public string operacion { get; set; }
        public int dias_auto { get; set; }
        /// <summary>
        /// Redeclares tipo_ded_faci and so hides the base property; code that holds the object as
        /// InformixPreAuth reads the base one.
        /// </summary>
        public string tipo_ded_faci { get; set; }
        public string nom_nota_1 { get; set; }
        public string nom_nota_2 { get; set; }
        public List<CirDetail> details { get; set; }
        public List<AuthComen> comments { get; set; }
    }
}
