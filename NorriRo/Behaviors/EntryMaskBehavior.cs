/*
 * Formats what is typed in an entry after a mask such as "XXX-XXX-XXXX": each X takes the next
 * typed character and the other characters of the mask are put in between.
 */
using Xamarin.Forms;

namespace NorriRo.Behaviors
{
    public class EntryMaskBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(e.NewTextValue))
                return;
            var masked = ApplyMask(e.NewTextValue, Mask);
            if (masked != entry.Text)
                entry.Text = masked;
        }

        public static string ApplyMask(string text, string mask)
        {
            var typed = text.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
            var result = new System.Text.StringBuilder();
            int next = 0;
            foreach (var m in mask)
            {
                if (next >= typed.Length) break;
                result.Append(m == 'X' ? typed[next++] : m);
            }
            return result.ToString();
        }
    }
}
