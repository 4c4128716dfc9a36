/*
 * Xamarin.Forms content page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelbeLor.Helpers;

namespace TelbeLor.Views {
    public partial class PromoPage : ContentPage {
        public PromoPage() {
            this.InitializeComponent();
        }
    }
}
