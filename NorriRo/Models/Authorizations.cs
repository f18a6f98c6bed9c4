/*
 * Groups two lists of pre-authorization records and offers them together as one
 * ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NorriRo.Extensions;

namespace NorriRo.Models
{
    public class Authorizations
    {
        public Authorizations(){}
        public Authorizations(
            List<CirAuth> cirauths,
            List<SerAuth> serauths)
        {
            this.cirauths = cirauths;
            this.serauths = serauths;
        }
        public List<CirAuth> cirauths { get; set; }
        public List<SerAuth> serauths { get; set; }
        public ObservableCollection<InformixPreAuth> auths
        {
            get
            {
                // A new collection is built on every read, with CirAuth entries ahead of SerAuth
                // entries; adding to it does not change either source list.
                var auths = new ObservableCollection<InformixPreAuth>();
                auths.AddRange(cirauths);
                auths.AddRange(serauths);
                return auths;             
            }
        }
    }
}
