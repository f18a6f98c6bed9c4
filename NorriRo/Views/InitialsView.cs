/*
 * The member's initials in a round badge, beside the name at the top of the menu.
 */
using System.Linq;
using Xamarin.Forms;

namespace NorriRo.Views
{
    public class InitialsView : ContentView
    {
        /// <summary>
        /// Each change of Name rewrites the label through this callback, so the badge never keeps
        /// stale initials.
        /// </summary>
        public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(InitialsView), null,
            propertyChanged: (b, o, n) => ((InitialsView)b).initials.Text = Initials((string)n));

        readonly Label initials = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public InitialsView()
        {
            // A 50-by-50 frame with corner radius 25 is a circle. The BRARENEXBlue resource must
            // already be in the application's resources when the view is built.
            Content = new Frame { CornerRadius = 25, WidthRequest = 50, HeightRequest = 50, Padding = 0, BackgroundColor = (Color)Application.Current.Resources["BRARENEXBlue"], Content = initials };
        }

        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        /// <summary>
        /// Takes the upper-cased first letter of the first two space-separated words. Runs of
        /// spaces are skipped and null gives an empty string, e.g. "ana  maria pop" gives "AM".
        /// </summary>
        static string Initials(string name) =>
            string.Concat((name ?? "").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Take(2).Select(w => char.ToUpperInvariant(w[0])));
    }
}
