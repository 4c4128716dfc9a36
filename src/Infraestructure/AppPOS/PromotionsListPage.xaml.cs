/*
 * Shows the promotions list with a new PromotionsListPageViewModel as its binding context. Each
 * appearance logs a visit before the base handler runs. On the first appearance only, it also sets
 * a 30-day image cache duration and fetches the composition if the view model has none yet.
 */
using System;
using TelbeLor.Domain.Models;
using TelbeLor.Domain.Services;
using TelbeLor.Domain.ViewModel;
using TelbeLor.Domain.ViewModels;
using FFImageLoading;
using FFImageLoading.Config;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Infraestructure.AppPOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromotionsListPage : ContentPage
    {
        /// <summary>
        /// Set once the first OnAppearing finishes its work, so later appearances skip the cache
        /// setup and the load.
        /// </summary>
        private bool isLoaded = false;

        public PromotionsListPage()
        {
            InitializeComponent();

            BindingContext = new PromotionsListPageViewModel();
        }

        protected async override void OnAppearing()
        {
            await AnalyticsHelper.TrackPageVisits("PromotionsList");
            base.OnAppearing();

            if (isLoaded == false)
            {
                ImageService.Configuration.CacheDuration = TimeSpan.FromDays(30);

                if (((PromotionsListPageViewModel)this.BindingContext).Composition == null)
                    await((PromotionsListPageViewModel)this.BindingContext).GetComposition();

                isLoaded = true;
            }
        }
    }
}
