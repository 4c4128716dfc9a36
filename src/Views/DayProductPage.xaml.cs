/*
 * Code-behind for a page whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using TelbeLor.Models;
using TelbeLor.ViewModels;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    public partial class DayProductPage : ContentPage
    {
        public DayProductPage()
        {
            InitializeComponent();
        }
    }
}
