/*
 * Code-behind for a master-detail page whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMasterDetailPage : Xamarin.Forms.MasterDetailPage
    {
        public MainMasterDetailPage()
        {
            // Builds the page's layout from its XAML.
            InitializeComponent();
        }
    }
}
