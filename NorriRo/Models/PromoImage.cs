/*
 * Describes one promotion with its image bytes, nullable validity and approval dates, and link
 * settings; the int user fields and the bools are not nullable, so an unset value reads as 0 or
 * false.
 */
using System;

namespace NorriRo.Models
{
    public class PromoImage
    {
        public int idkey { get; set; }
        public string promoName { get; set; }
        public string promoImageName { get; set; }
        public byte[] promoImage { get; set; }
        public DateTime? promoFrom { get; set; }
        public DateTime? promoTo { get; set; }
        public DateTime? createdOn { get; set; }
        public int createdBy { get; set; }
        public bool active { get; set; }
        public bool addLink { get; set; }
        public string linkinfo { get; set; }
        public bool approved { get; set; }
        public int approvedBy { get; set; }
        public DateTime? approvedOn { get; set; }       
    }
}
