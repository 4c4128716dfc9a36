using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// A promotion's discount percentage as its badge colour: the larger the discount, the warmer.
    /// </summary>
    public class ValueToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var discount = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (discount >= 50)
                return Color.FromHex("#E53935");
            if (discount >= 25)
                return Color.FromHex("#FB8C00");
            return Color.FromHex("#FFAB1A");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
