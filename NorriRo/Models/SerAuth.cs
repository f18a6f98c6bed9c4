/*
 * InformixPreAuth plus three text fields and its own SerDetail and AuthComen lists, which stay
 * null until assigned.
 */
using System.Collections.Generic;

namespace NorriRo.Models
{
    public class SerAuth: InformixPreAuth
    {
        public string cod_proc { get; set; }
        public string nom_proc { get; set; }
        public string nom_nota { get; set; }
        public List<SerDetail> details { get; set; }
        public List<AuthComen> comments { get; set; }
    }
}
