using TelbeLor.Models;
using TelbeLor.ViewModels;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    public partial class DayProductPage : ContentPage
    {
        /// <summary>
        /// The constructor never calls InitializeComponent, so the XAML layout, bindings and view
        /// model autowiring are not applied here.
        /// </summary>
        public DayProductPage()
        {
        }
    }
}
