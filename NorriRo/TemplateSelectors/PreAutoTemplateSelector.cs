/*
 * Picks the item template by runtime type: CirDetail items get CirAuthTemplate, and every other
 * item, null included, gets SerAuthTemplate. Both templates are supplied through the properties.
 */
using Xamarin.Forms;
using NorriRo.Models;

namespace NorriRo.TemplateSelectors
{
    public class PreAutoTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CirAuthTemplate { get; set; }
        public DataTemplate SerAuthTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is CirDetail)
            {
                return CirAuthTemplate;
            }
            else
            {
                return SerAuthTemplate;
            }
        }
    }
}
