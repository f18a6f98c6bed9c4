/*
 * Shared base for CirAuth and SerAuth that holds the fields both kinds of record carry, with codes
 * and text as strings, dates as DateTime and amounts as decimal.
 */
using System;

namespace NorriRo.Models
{
    public class InformixPreAuth
    {
        public string cod_ofic { get; set; }
        public string num_contrato { get; set; }
        public string aseguro_social_dep { get; set; }
        public string anum_dep { get; set; }
        public string nom_adep { get; set; }
        /// <summary>
        /// Every DateTime here is non-nullable, so a missing value reads as DateTime.MinValue, and
        /// if Json.NET fills the object, a JSON null for one of them fails the whole conversion.
        /// </summary>
        public DateTime efec_adep { get; set; }
        public DateTime canc_adep { get; set; }
        public string log_inicial { get; set; }
        public DateTime fec_inicial { get; set; }
        public string log_cambio { get; set; }
        public DateTime fec_cambio { get; set; }
        public int control_num { get; set; }
        public string estatus { get; set; }
        public string cod_est { get; set; }
        public string icd91 { get; set; }
        public string icd92 { get; set; }
        public string icd93 { get; set; }
        public string icd94 { get; set; }
        public DateTime auto_desde { get; set; }
        public DateTime auto_hasta { get; set; }
        public string medi_serv { get; set; }
        public string medi_nomb { get; set; }
        public string medi_esp { get; set; }
        public string medi_est { get; set; }
        public string refe_serv { get; set; }
        public string refe_nomb { get; set; }
        public string refe_esp { get; set; }
        public string refe_est { get; set; }
        public decimal dedu_faci { get; set; }
        public string tipo_ded_faci { get; set; }
        /// <summary>
        /// The reci and deci values are each split across a DateTime and a separate TimeSpan, and
        /// nothing here combines them.
        /// </summary>
        public DateTime reci_date { get; set; }
        public TimeSpan reci_time { get; set; }
        public DateTime deci_date { get; set; }
        public TimeSpan deci_time { get; set; }
        public string urgencia { get; set; }
        public string control_medhok { get; set; }
    }
}
