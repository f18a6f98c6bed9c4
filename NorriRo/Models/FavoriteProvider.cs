/*
 * Plain data record for a saved provider: long idkey and userId, four provider text fields, and a
 * showit flag.
 */
namespace NorriRo.Models
{
    public class FavoriteProvider
    {
        public long idkey { get; set; }
        public long userId { get; set; }
        public string provName { get; set; }
        public string provAddress { get; set; }
        public string provPhone { get; set; }
        public string provRecNumber { get; set; }
        public bool showit { get; set; }
    }
}
