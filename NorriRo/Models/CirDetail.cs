/*
 * Line item carrying control_num and orden with service codes, a count and decimal amounts; unlike
 * SerDetail it also has tari_serv.
 */
namespace NorriRo.Models
{
    public class CirDetail
    {
        public int control_num { get; set; }
        public int orden { get; set; }
        public string cod_proc { get; set; }
        public string code_serv { get; set; }
        public string desc_serv { get; set; }
        public int cant_serv { get; set; }
        public string estatus { get; set; }
        public string cod_rech { get; set; }
        public decimal tari_serv { get; set; }
        public decimal dedu_serv { get; set; }
        public string tipo_ded_serv { get; set; }
    }
}
