/*
 * Converters that hand a page event's arguments to the view model's command as the value it needs,
 * through EventToCommandBehavior.EventArgsConverter.
 */
using System;
using System.Globalization;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace NorriRo.Pages
{
    /// <summary>The tapped item of a list view.</summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as ItemTappedEventArgs)?.Item;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The arguments of a web view that starts loading a page, so the command can cancel it.</summary>
    public class WebViewNavigatingArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value as WebNavigatingEventArgs;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The arguments of a web view that has loaded a page.</summary>
    public class WebViewNavigatedArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value as WebNavigatedEventArgs;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Whether a switch is now on.</summary>
    public class SwitchToggleArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as ToggledEventArgs)?.Value;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The tapped item of a Telerik list view.</summary>
    public class RadListViewItemTapEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as ItemTapEventArgs)?.Item;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The index of the slide a slide view has moved to.</summary>
    public class RadSlideViewSlidedToIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as SlideViewSlidedToIndexEventArgs)?.Index;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
