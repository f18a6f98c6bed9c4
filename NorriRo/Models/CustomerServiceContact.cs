/*
 * Plain data record for a customer service case. It has only public get/set properties with no
 * logic or checks, so each value comes back exactly as it was set.
 */
using System;

namespace NorriRo.Models
{
    public class CustomerServiceContact
    {
        public string cod_ofic { get; set; }
        public string caso_tipo { get; set; }
        public string caso_ofic { get; set; }
        /// <summary>
        /// caso_num is the only numeric field, and it is 0 when never set.
        /// </summary>
        public int caso_num { get; set; }
        /// <summary>
        /// All DateTime fields are nullable, so an absent value stays null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? caso_fecha { get; set; }
        /// <summary>
        /// caso_hora stays a plain string separate from caso_fecha, so nothing here parses it or
        /// checks its format.
        /// </summary>
        public string caso_hora { get; set; }
        public string caso_modo { get; set; }
        public string aseguro_social_ase { get; set; }
        public string anombre_aseg { get; set; }
        public string ainicial_aseg { get; set; }
        public string aapellidos_aseg1 { get; set; }
        public string aapellidos_aseg2 { get; set; }
        public DateTime? fecha_nacimien_97 { get; set; }
        public string adireccion_aseg { get; set; }
        public string adireccion_aseg2 { get; set; }
        public string aciudad_aseg { get; set; }
        /// <summary>
        /// Both azip_code fields are strings, so leading zeros and any hyphen are kept unchanged.
        /// </summary>
        public string azip_code_aseg { get; set; }
        public string azip_code_aseg2 { get; set; }
        public string atelefono_res { get; set; }
        public string atelefono_empleo { get; set; }
        public string atelefono_ext { get; set; }
        public string otelefono_empleo { get; set; }
        public string otelefono_ext { get; set; }
        public string aagencia_aseg { get; set; }
        public string aplan_aseg { get; set; }
        public DateTime? inicio { get; set; }
        public DateTime? afecha_efectiva { get; set; }
        public DateTime? afecha_cancela { get; set; }
        public string apuesto_empleado { get; set; }
        /// <summary>
        /// prob_1 through prob_6 are six separate slots rather than a collection, and any slot
        /// never set stays null.
        /// </summary>
        public string prob_1 { get; set; }
        public string prob_2 { get; set; }
        public string prob_3 { get; set; }
        public string prob_4 { get; set; }
        public string prob_5 { get; set; }
        public string prob_6 { get; set; }
        public string contestacion { get; set; }
        public string serv_sol { get; set; }
        public string dep_cargo { get; set; }
        public string sol_estatus { get; set; }
        /// <summary>
        /// aanual is text while aacu is a DateTime?, so the two cannot be swapped for each other.
        /// </summary>
        public string aanual { get; set; }
        public DateTime? aacu { get; set; }
        public string log_cambio { get; set; }
        public DateTime? fec_cambio { get; set; }
        public string nom_problema { get; set; }
    }
}
