/*
 * Code-behind for a content view built wholly from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BCViewPage : ContentView
    {
        public BCViewPage()
        {
            InitializeComponent();
        }
    }
}
