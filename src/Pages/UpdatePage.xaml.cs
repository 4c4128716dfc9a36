/*
 * Update prompt page: Continue stores USER_UPDATED_APP as true and pops the page, the download
 * button opens ConstValues.STORE_URL in a browser, and back closes the page only when IsOptional
 * is true.
 */
using Plugin.Settings;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelbeLor.Clases;

namespace TelbeLor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePage : ContentPage
    {
        /// <summary>
        /// The parameterless constructor leaves IsOptional false, so back presses are consumed.
        /// </summary>
        public UpdatePage()
        {
            InitializeComponent();
        }

        public UpdatePage(bool isOptional)
        {
            InitializeComponent();
            IsOptional = isOptional;
        }

        public bool IsOptional { get; }

        /// <summary>
        /// Returning true consumes the back press, so back closes the page only when the update is
        /// optional.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return !IsOptional;
        }

        protected async override void OnAppearing()
        {
            await AnalyticsHelper.TrackPageVisits("UpdatePage");
            base.OnAppearing();
        }

        private void Btn_continue_Clicked(object sender, EventArgs e)
        {
            CrossSettings.Current.AddOrUpdateValue(ConstValues.USER_UPDATED_APP, true);

            // PopAsync is not awaited, so the handler returns while the page is still being
            // removed.
            Navigation.PopAsync();
        }

        private async void Btn_goToDownload_Clicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync(ConstValues.STORE_URL);
        }
    }
}
