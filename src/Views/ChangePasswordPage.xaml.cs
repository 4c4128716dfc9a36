/*
 * Code-behind for the change-password page: loads the XAML-defined layout and handles the back
 * tap.
 */
using TelbeLor.ViewModels;
using TelbeLor.Helpers.UI;
using Xamarin.Essentials;
using System;
using Xamarin.Forms;
using Prism;
using Prism.Ioc;

namespace TelbeLor.Views
{
    public partial class ChangePasswordPage : _ContentPageBaseView
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
        }

        public void Handle_TapBack(object sender, EventArgs e)
        {
            // Returns to the previous page through the base page's NavigationService.
            NavigationService.GoBackAsync();
        }
    }
}
