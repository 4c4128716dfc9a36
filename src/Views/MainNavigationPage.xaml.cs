/*
 * Prism navigation page that loads its XAML layout and always asks Prism to clear its navigation
 * stack when navigating.
 */
using TelbeLor.Views;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    public partial class MainNavigationPage : NavigationPage, INavigationPageOptions, IDestructible // Prism
    {
        public MainNavigationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prism reads this flag from INavigationPageOptions; returning true clears this page's
        /// stack before the next page is pushed.
        /// </summary>
        public bool ClearNavigationStackOnNavigation => true;

        public void Destroy()
        {
        }
    }
}
