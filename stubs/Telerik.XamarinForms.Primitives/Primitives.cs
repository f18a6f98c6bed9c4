// Stand-in for Telerik.XamarinForms.Primitives, built on Xamarin.Forms views: a popup that opens
// and closes and inherits its host's BindingContext, a busy indicator and a border that show
// their content, a slide view that shows one slide with "<" and ">" buttons, and a tab view whose
// header buttons switch the content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum PlacementMode { Center, Top, Bottom, Left, Right, Relative }

    public enum AnimationType { Animation1, Animation2, Animation3, Animation4, Animation5, Animation6, Animation7, Animation8, Animation9, Animation10, Material, Custom }

    public enum TabViewHeaderPosition { Top, Bottom }

    public class RadPopup : ContentView
    {
        public static readonly BindableProperty PopupProperty = BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null,
            propertyChanged: OnPopupChanged);
        /// <summary>
        /// Opening draws nothing here: the popup is only added to Open, and IsModal, Placement and
        /// OutsideBackgroundColor are kept but unused, whereas Telerik's RadPopup shows itself at
        /// Placement around its host, and a non-modal one closes on a tap outside it.
        /// </summary>
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPopup), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => { lock (Open) if ((bool)n) Open.Add((RadPopup)b); else Open.Remove((RadPopup)b); });
        public static readonly BindableProperty IsModalProperty = BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(RadPopup), false);
        public static readonly BindableProperty PlacementProperty = BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadPopup), PlacementMode.Center);
        public static readonly BindableProperty OutsideBackgroundColorProperty = BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(RadPopup), Color.Default);

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public bool IsModal { get => (bool)GetValue(IsModalProperty); set => SetValue(IsModalProperty, value); }
        public PlacementMode Placement { get => (PlacementMode)GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }
        public Color OutsideBackgroundColor { get => (Color)GetValue(OutsideBackgroundColorProperty); set => SetValue(OutsideBackgroundColorProperty, value); }

        /// <summary>The open popups; one that no view hosts shows over the whole screen.</summary>
        public static List<RadPopup> Open { get; } = new List<RadPopup>();

        public static RadPopup GetPopup(BindableObject view) => (RadPopup)view.GetValue(PopupProperty);

        public static void SetPopup(BindableObject view, RadPopup value) => view.SetValue(PopupProperty, value);

        static void OnPopupChanged(BindableObject host, object oldValue, object newValue)
        {
            if (!(newValue is RadPopup popup)) return;
            if (host is Element element) popup.Parent = element;
            SetInheritedBindingContext(popup, host.BindingContext);
            host.BindingContextChanged += (s, e) => SetInheritedBindingContext(popup, host.BindingContext);
        }
    }

    /// <summary>
    /// Draws no border or corners: BorderColor, BorderThickness and CornerRadius are kept but
    /// unused, unlike Telerik's RadBorder, which draws them around its content.
    /// </summary>
    public class RadBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadBorder), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadBorder), default(Thickness));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(RadBorder), default(Thickness));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    /// <summary>
    /// The content shows and no animation plays whatever IsBusy is, unlike Telerik's indicator,
    /// which shows its animation while IsBusy is true.
    /// </summary>
    public class RadBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), false);
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(RadBusyIndicator), AnimationType.Animation1);
        public static readonly BindableProperty AnimationContentColorProperty = BindableProperty.Create(nameof(AnimationContentColor), typeof(Color), typeof(RadBusyIndicator), Color.Default);
        public static readonly BindableProperty AnimationContentWidthRequestProperty = BindableProperty.Create(nameof(AnimationContentWidthRequest), typeof(double), typeof(RadBusyIndicator), -1d);
        public static readonly BindableProperty AnimationContentHeightRequestProperty = BindableProperty.Create(nameof(AnimationContentHeightRequest), typeof(double), typeof(RadBusyIndicator), -1d);

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public AnimationType AnimationType { get => (AnimationType)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }
        public Color AnimationContentColor { get => (Color)GetValue(AnimationContentColorProperty); set => SetValue(AnimationContentColorProperty, value); }
        public double AnimationContentWidthRequest { get => (double)GetValue(AnimationContentWidthRequestProperty); set => SetValue(AnimationContentWidthRequestProperty, value); }
        public double AnimationContentHeightRequest { get => (double)GetValue(AnimationContentHeightRequestProperty); set => SetValue(AnimationContentHeightRequestProperty, value); }
    }

    public class SlideViewSlidedToIndexEventArgs : EventArgs
    {
        public SlideViewSlidedToIndexEventArgs(int index) { Index = index; }
        public int Index { get; }
    }

    /// <summary>Shows the slide at SelectedIndex; with ShowButtons, "<" and ">" move between slides.</summary>
    public class RadSlideView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadSlideView), null,
            propertyChanged: (b, o, n) => ((RadSlideView)b).ShowSlide());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadSlideView), 0, BindingMode.TwoWay,
            coerceValue: (b, v) => ((RadSlideView)b).Coerce((int)v),
            propertyChanged: (b, o, n) => ((RadSlideView)b).OnSlided((int)n));
        public static readonly BindableProperty ShowButtonsProperty = BindableProperty.Create(nameof(ShowButtons), typeof(bool), typeof(RadSlideView), true,
            propertyChanged: (b, o, n) => ((RadSlideView)b).ShowSlide());
        /// <summary>
        /// Indicators, swiping and the button color are kept but unused, so slides change only
        /// through the buttons or SelectedIndex, unlike Telerik's slide view, which also slides on
        /// a swipe.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorsProperty = BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(RadSlideView), true);
        public static readonly BindableProperty IsInfiniteScrollingEnabledProperty = BindableProperty.Create(nameof(IsInfiniteScrollingEnabled), typeof(bool), typeof(RadSlideView), false);
        public static readonly BindableProperty IsSwipingEnabledProperty = BindableProperty.Create(nameof(IsSwipingEnabled), typeof(bool), typeof(RadSlideView), true);
        public static readonly BindableProperty SlideButtonsColorProperty = BindableProperty.Create(nameof(SlideButtonsColor), typeof(Color), typeof(RadSlideView), Color.Default);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool ShowButtons { get => (bool)GetValue(ShowButtonsProperty); set => SetValue(ShowButtonsProperty, value); }
        public bool ShowIndicators { get => (bool)GetValue(ShowIndicatorsProperty); set => SetValue(ShowIndicatorsProperty, value); }
        public bool IsInfiniteScrollingEnabled { get => (bool)GetValue(IsInfiniteScrollingEnabledProperty); set => SetValue(IsInfiniteScrollingEnabledProperty, value); }
        public bool IsSwipingEnabled { get => (bool)GetValue(IsSwipingEnabledProperty); set => SetValue(IsSwipingEnabledProperty, value); }
        public Color SlideButtonsColor { get => (Color)GetValue(SlideButtonsColorProperty); set => SetValue(SlideButtonsColorProperty, value); }

        public event EventHandler<SlideViewSlidedToIndexEventArgs> SlidedToIndex;

        List<object> Slides => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        int Coerce(int index)
        {
            int count = Slides.Count;
            if (count == 0) return 0;
            if (IsInfiniteScrollingEnabled) return ((index % count) + count) % count;
            return Math.Max(0, Math.Min(count - 1, index));
        }

        void OnSlided(int index)
        {
            ShowSlide();
            SlidedToIndex?.Invoke(this, new SlideViewSlidedToIndexEventArgs(index));
        }

        void ShowSlide()
        {
            var slides = Slides;
            if (slides.Count == 0) { Content = null; return; }
            var slide = slides[Coerce(SelectedIndex)] as View ?? new Label { Text = slides[Coerce(SelectedIndex)]?.ToString() };
            (slide.Parent as StackLayout)?.Children.Remove(slide);
            var layout = new StackLayout();
            layout.Children.Add(slide);
            if (ShowButtons)
            {
                var buttons = new StackLayout { Orientation = StackOrientation.Horizontal };
                buttons.Children.Add(new Button { Text = "<", Command = new Command(() => SelectedIndex--) });
                buttons.Children.Add(new Button { Text = ">", Command = new Command(() => SelectedIndex++) });
                layout.Children.Add(buttons);
            }
            Content = layout;
        }
    }

    public class TabViewHeaderItem : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem), null);
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    }

    public class TabViewHeader : View
    {
        public static readonly BindableProperty OverflowButtonTextProperty = BindableProperty.Create(nameof(OverflowButtonText), typeof(string), typeof(TabViewHeader), null);

        public string OverflowButtonText { get => (string)GetValue(OverflowButtonTextProperty); set => SetValue(OverflowButtonTextProperty, value); }
    }

    [ContentProperty(nameof(Content))]
    public class TabViewItem : Element
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabViewItem), null);
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => { var item = (TabViewItem)b; if (item.Header != null) item.Header.IsSelected = (bool)n; item.SelectionChanged?.Invoke(item, EventArgs.Empty); });
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem), null);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(TabViewHeaderItem), typeof(TabViewItem), null);

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public TabViewHeaderItem Header { get => (TabViewHeaderItem)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        internal event EventHandler SelectionChanged;

        /// <summary>
        /// A custom header item is reduced to the text of its labels on a plain button, unlike
        /// Telerik's tab view, which shows the header item itself.
        /// </summary>
        internal string Title => HeaderText ?? Header?.Text ?? string.Join(" ", Texts(Header));

        static IEnumerable<string> Texts(Element e) => e == null ? Enumerable.Empty<string>()
            : (e is Label l ? new[] { l.Text } : new string[0]).Concat(((IElementController)e).LogicalChildren.SelectMany(Texts));
    }

    /// <summary>Shows a button for each item's header above the selected item's content.</summary>
    [ContentProperty(nameof(Items))]
    public class RadTabView : ContentView
    {
        /// <summary>
        /// HeaderPosition is kept but unused, and the headers always sit above the content, unlike
        /// Telerik's tab view, which puts them below it for Bottom.
        /// </summary>
        public static readonly BindableProperty HeaderPositionProperty = BindableProperty.Create(nameof(HeaderPosition), typeof(TabViewHeaderPosition), typeof(RadTabView), TabViewHeaderPosition.Top);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(TabViewHeader), typeof(RadTabView), null);

        readonly ObservableCollection<TabViewItem> items = new ObservableCollection<TabViewItem>();
        TabViewItem shown;

        public RadTabView()
        {
            items.CollectionChanged += (s, e) =>
            {
                foreach (TabViewItem item in e.NewItems ?? new TabViewItem[0])
                {
                    item.SelectionChanged += (si, ei) => { if (((TabViewItem)si).IsSelected) SelectedItem = (TabViewItem)si; };
                    SetInheritedBindingContext(item, BindingContext);
                    if (item.Content != null) SetInheritedBindingContext(item.Content, BindingContext);
                }
                if (SelectedItem == null || !items.Contains(SelectedItem)) SelectedItem = items.FirstOrDefault(i => i.IsSelected) ?? items.FirstOrDefault();
                else Show();
            };
        }

        public TabViewHeaderPosition HeaderPosition { get => (TabViewHeaderPosition)GetValue(HeaderPositionProperty); set => SetValue(HeaderPositionProperty, value); }
        public TabViewHeader Header { get => (TabViewHeader)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public IList<TabViewItem> Items => items;

        public TabViewItem SelectedItem
        {
            get => shown;
            set
            {
                shown = value;
                foreach (var item in items) item.IsSelected = item == value;
                Show();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in items)
            {
                SetInheritedBindingContext(item, BindingContext);
                if (item.Content != null && item != shown) SetInheritedBindingContext(item.Content, BindingContext);
            }
        }

        void Show()
        {
            var layout = new StackLayout();
            var headers = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var item in items)
            {
                var target = item;
                headers.Children.Add(new Button { Text = (item == shown ? "*" : "") + item.Title, Command = new Command(() => SelectedItem = target) });
            }
            layout.Children.Add(headers);
            if (shown?.Content != null)
            {
                (shown.Content.Parent as StackLayout)?.Children.Remove(shown.Content);
                layout.Children.Add(shown.Content);
            }
            Content = layout;
            foreach (var item in items)
                if (item.Content != null && item != shown) SetInheritedBindingContext(item.Content, BindingContext);
        }
    }
}
