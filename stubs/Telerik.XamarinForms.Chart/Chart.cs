// Stand-in for Telerik.XamarinForms.Chart, built on Xamarin.Forms views: a cartesian chart that
// holds its axes, palette and series and shows each bar as a "category: value" label.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
    public enum SeriesPaletteMode { Series, DataPoint }

    public class PaletteEntry
    {
        public Color FillColor { get; set; }
        public Color StrokeColor { get; set; }
    }

    public class ChartPalette
    {
        public List<PaletteEntry> Entries { get; } = new List<PaletteEntry>();
    }

    public abstract class Axis : BindableObject
    {
        public static readonly BindableProperty LabelTextColorProperty = BindableProperty.Create(nameof(LabelTextColor), typeof(Color), typeof(Axis), Color.Default);
        public Color LabelTextColor { get => (Color)GetValue(LabelTextColorProperty); set => SetValue(LabelTextColorProperty, value); }
        public bool ShowLabels { get; set; } = true;
    }

    public class CategoricalAxis : Axis
    {
        public double GapLength { get; set; }
    }

    public class NumericalAxis : Axis
    {
        public string LabelFormat { get; set; }
    }

    public abstract class CartesianSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CartesianSeries), null,
            propertyChanged: (b, o, n) => ((CartesianSeries)b).Changed?.Invoke());

        /// <summary>
        /// Only a new ItemsSource redraws; items added to or removed from the same collection are
        /// not picked up, unlike Telerik's series, which update on such changes.
        /// </summary>
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        internal System.Action Changed;
    }

    public class BarSeries : CartesianSeries
    {
        public string CategoryBinding { get; set; }
        public string ValueBinding { get; set; }
        public bool ShowLabels { get; set; }
        public SeriesPaletteMode PaletteMode { get; set; }
    }

    public class RadCartesianChart : ContentView
    {
        readonly ObservableCollection<CartesianSeries> series = new ObservableCollection<CartesianSeries>();

        public RadCartesianChart()
        {
            series.CollectionChanged += (s, e) =>
            {
                foreach (CartesianSeries added in e.NewItems ?? new CartesianSeries[0])
                {
                    SetInheritedBindingContext(added, BindingContext);
                    added.Changed = Show;
                }
                Show();
            };
        }

        public Axis HorizontalAxis { get; set; }
        public Axis VerticalAxis { get; set; }
        public ChartPalette Palette { get; set; }
        public IList<CartesianSeries> Series => series;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var s in series) SetInheritedBindingContext(s, BindingContext);
        }

        /// <summary>
        /// Draws no chart: each bar data point becomes a "category: value" label, and the axes,
        /// palette, gap length and label settings are kept but unused, unlike Telerik's chart,
        /// which plots the bars with them.
        /// </summary>
        void Show()
        {
            var layout = new StackLayout();
            var format = (VerticalAxis as NumericalAxis)?.LabelFormat;
            foreach (var s in series)
            {
                if (!(s is BarSeries bars) || s.ItemsSource == null) continue;
                foreach (var point in s.ItemsSource)
                {
                    var category = point.GetType().GetRuntimeProperty(bars.CategoryBinding)?.GetValue(point);
                    var value = point.GetType().GetRuntimeProperty(bars.ValueBinding)?.GetValue(point);
                    var text = value is System.IFormattable f && format != null ? f.ToString(format, CultureInfo.CurrentCulture) : value?.ToString();
                    layout.Children.Add(new Label { Text = $"{category}: {text}" });
                }
            }
            Content = layout;
        }
    }
}
