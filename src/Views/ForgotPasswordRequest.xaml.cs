/*
 * Code-behind for a Xamarin.Forms page whose controls all come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordRequest : ContentPage
    {
        public ForgotPasswordRequest()
        {
            // Builds the XAML-defined controls, which must happen before any of them are used.
            InitializeComponent();
        }
    }
}
