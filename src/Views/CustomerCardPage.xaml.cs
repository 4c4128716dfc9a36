/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its XAML.
 */
using TelbeLor.Controls;
using TelbeLor.Models;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace TelbeLor.Views
{
    public partial class CustomerCardPage : ContentPage
    {
        public CustomerCardPage()
        {
            // Without this generated call, none of the XAML-declared controls would exist.
            InitializeComponent();
        }
    }
}
