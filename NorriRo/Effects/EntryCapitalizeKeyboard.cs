/*
 * Asks the platform to show the keyboard with capital letters for the entry it is attached to;
 * a platform without that effect shows its usual keyboard.
 */
using Xamarin.Forms;

namespace NorriRo.Effects
{
    public class EntryCapitalizeKeyboard : RoutingEffect
    {
        public EntryCapitalizeKeyboard() : base("NorriRo.EntryCapitalizeKeyboard") { }
    }
}
