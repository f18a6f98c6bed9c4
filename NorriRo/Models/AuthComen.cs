/*
 * Comment record with three text parts and start and change stamps; both dates are non-nullable,
 * so unset values read as DateTime.MinValue.
 */
using System;

namespace NorriRo.Models
{
        public class AuthComen
        {
            public string com_seg_soc { get; set; }
            public int control_num { get; set; }
            public string com1 { get; set; }
            public string com2 { get; set; }
            public string com3 { get; set; }
            public string log_inicio { get; set; }
            public DateTime fec_inicio { get; set; }
            public string log_cambio { get; set; }
            public DateTime fec_cambio { get; set; }
        }

}
