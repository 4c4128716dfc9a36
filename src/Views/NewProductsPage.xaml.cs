/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewProductsPage : ContentPage
    {
        public NewProductsPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
