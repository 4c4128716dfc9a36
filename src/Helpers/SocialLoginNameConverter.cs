using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// Whether the name can be typed: Facebook and Google give the name, so it is kept as they
    /// give it; an e-mail registration or Apple (whose account carries no name here) types it.
    /// </summary>
    public class SocialLoginNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is SocialLoginType type) || type == SocialLoginType.NONE || type == SocialLoginType.APPLE;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
