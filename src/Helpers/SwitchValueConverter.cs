using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// A switch's state as a bool, with no value read as off.
    /// </summary>
    public class SwitchValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool on && on;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is bool on && on;
    }
}
