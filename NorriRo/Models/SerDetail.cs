/*
 * Line item shaped like CirDetail but without tari_serv, so it has one decimal amount; numeric
 * fields read 0 when unset.
 */
namespace NorriRo.Models
{
    public class SerDetail
    {
        public int control_num { get; set; }
        public int orden { get; set; }
        public string code_serv { get; set; }
        public string desc_serv { get; set; }
        public int cant_serv { get; set; }
        public string estatus { get; set; }
        public decimal dedu_serv { get; set; }
        public string tipo_ded_serv { get; set; }
        public string cod_proc { get; set; }
        public string cod_rech { get; set; }
    }
}
