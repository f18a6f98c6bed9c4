/*
 * Chart data point whose Label joins Category and Value as currency in the current culture, so
 * "Rent" with 12.5 gives "Rent $12.50" under en-US.
 */
namespace NorriRo.Models
{
    public class CategoricalData
    {
        public object Category { get; set; }

        public double Value { get; set; }

        public string Label
        {
            get
            {
                return $"{this.Category} {string.Format("{0:C}", this.Value)}";
            }
        }
    }
}
