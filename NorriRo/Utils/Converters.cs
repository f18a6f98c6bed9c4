/*
 * Value converters that the pages look up by key in the application resources.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace NorriRo.Utils
{
    /// <summary>Shows the text without the blanks around it (the member's address comes padded).</summary>
    public class TrimStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as string)?.Trim();
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }

    /// <summary>Colours a provider's heart: filled in the app's blue when it is a favourite, grey when not.</summary>
    public class FavoriteProviderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool favourite && favourite ? (Color)Application.Current.Resources["BRARENEXBlue"] : Color.Gray;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Turns image bytes (or their Base64 text) into an image source.</summary>
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = value as byte[] ?? (value is string text && text.Length > 0 ? System.Convert.FromBase64String(text) : null);
            return bytes == null ? null : ImageSource.FromStream(() => new MemoryStream(bytes));
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Sizes the promotions popup at nine tenths of the page's side.</summary>
    public class PopUpHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is double side && side > 0 ? side * 0.9 : -1d;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Indents a group header of the utilization list by its level.</summary>
    public class LevelToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new Thickness(value is int level ? level * 20 : 0, 0, 0, 0);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Shows the pharmacy lines of the card only when its fourth line names a coverage.</summary>
    public class OptionalCoveragesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !string.IsNullOrWhiteSpace(value as string);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Names a claim's type in words, as the utilization list shows it.</summary>
    public class ClaimTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((value as string)?.Trim().ToUpperInvariant())
            {
                case "MED": return "Médico";
                case "HOSP": return "Hospital";
                case "RX": return "Farmacia";
                case "DEN": return "Dental";
                default: return value;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Shows a procedure's description, or a dash when the claim has none.</summary>
    public class ProcedureDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? "-" : ((string)value).Trim();
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Names a pre-authorization's status code in words.</summary>
    public class PreAuthStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((value as string)?.Trim().ToUpperInvariant())
            {
                case "A": return "Aprobada";
                case "P": return "Pendiente";
                case "D": return "Denegada";
                default: return value;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The card's logo for the member's segment: the image file named after the segment.</summary>
    public class SegmentoToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? null : ImageSource.FromFile(((string)value).Trim().ToLowerInvariant() + ".png");
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
