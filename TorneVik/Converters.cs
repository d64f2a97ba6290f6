using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorneVik
{
    /// <summary>
    /// Cool is the page's light blue, heat its yellow.
    /// </summary>
    public class AcMode2Color : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)value == MainViewModel.Modes.m_cool) return Color.FromHex("#84FFFC");
            if ((string)value == MainViewModel.Modes.m_heat) return Color.FromHex("#FFFC4F");
            return Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Visible when the bound value equals the converter parameter.
    /// </summary>
    public class ValueMatchParameter2IsVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Equals(value, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Full opacity while the vane swings vertically, else the 0.2 that gridVSwing rests at.
    /// </summary>
    public class IsSwingVertical2Opacity : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool swing && swing ? 1.0 : 0.2;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
