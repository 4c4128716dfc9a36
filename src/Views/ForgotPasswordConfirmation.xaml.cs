/*
 * Code-behind for a XAML page whose only logic is loading its compiled markup.
 */
using TelbeLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordConfirmation : ContentPage
    {
        public ForgotPasswordConfirmation()
        {
            // Builds the page's elements from XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
