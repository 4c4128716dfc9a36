using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// The name can be edited only when the registration comes from no social account.
    /// </summary>
    public class SocialLoginNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is SocialLoginType type && type == SocialLoginType.NONE;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
