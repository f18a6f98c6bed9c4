/*
 * One claim of a member's utilization as MembUtil returns it: claim_date as MM/dd/yyyy, period as
 * yyyyMMdd, and the costs.
 */
namespace NorriRo.Models
{
    public class UtilizationDetails
    {
        public string member_id { get; set; }
        public string claim_date { get; set; }
        public string claim_type { get; set; }
        public string period { get; set; }
        public string provider_name { get; set; }
        public string procedure_description { get; set; }
        public decimal patient_cost { get; set; }
        public decimal plan_cost { get; set; }
        public decimal total { get; set; }
    }
}
