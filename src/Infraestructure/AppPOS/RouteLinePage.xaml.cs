/*
 * A XAML page with no logic beyond recording a SelectedLinePage visit on each appearance, awaited
 * before base.OnAppearing runs.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Infraestructure.AppPOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteLinePage : ContentPage
    {
        public RouteLinePage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            await AnalyticsHelper.TrackPageVisits("SelectedLinePage");
            base.OnAppearing();
        }
    }
}
