/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it only loads that
 * markup.
 */
using Xamarin.Forms;
using TelbeLor.ViewModels;
using TelbeLor.Models;
using Prism.Navigation;
using TelbeLor.Services;
using Prism.Ioc;
using Prism.Events;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Prism.Mvvm;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TelbeLor.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // call returns.
            InitializeComponent();
        }
    }
}
