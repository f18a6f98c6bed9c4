// Stand-in for Telerik.XamarinForms.Input (RadSegmentedControl), built on Xamarin.Forms views: a
// button for each segment of ItemsSource; tapping one sets SelectedIndex.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadSegmentedControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadSegmentedControl), null,
            propertyChanged: (b, o, n) => ((RadSegmentedControl)b).Show());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadSegmentedControl), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadSegmentedControl)b).Show());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        /// <summary>
        /// Segments are plain buttons, with the selected one marked only by a leading "*", unlike
        /// Telerik's control, which highlights the selected segment.
        /// </summary>
        void Show()
        {
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var segments = ItemsSource?.Cast<object>().ToList();
            for (int i = 0; segments != null && i < segments.Count; i++)
            {
                int index = i;
                layout.Children.Add(new Button { Text = (i == SelectedIndex ? "*" : "") + segments[i], Command = new Command(() => SelectedIndex = index) });
            }
            Content = layout;
        }
    }
}
