/*
 * Code-behind for a ContentView whose XAML is compiled at build time and loaded by its
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRViewPage : ContentView
    {
        public QRViewPage()
        {
            InitializeComponent();
        }
    }
}
