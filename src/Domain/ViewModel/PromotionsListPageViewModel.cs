/*
 * Composition stays null until GetComposition has been awaited. Then it holds the API's
 * promotions, and SetProperty raises PropertyChanged so bound views show the new list.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Unity;
using TelbeLor.Helpers.DTO;
using TelbeLor.Interfaces;
using Xamarin.Forms;

namespace TelbeLor.Domain.ViewModel
{
    /// <summary>
    /// The promotions of the API, loaded by GetComposition.
    /// </summary>
    public class PromotionsListPageViewModel : BindableBase
    {
        private ObservableCollection<MobilePromotion_DTO> _composition;

        public ObservableCollection<MobilePromotion_DTO> Composition
        {
            get => _composition;
            set => SetProperty(ref _composition, value);
        }

        public async Task GetComposition()
        {
            // Resolves the shared IApiService from the app's container itself instead of taking it
            // through the constructor.
            var apiService = ((PrismApplication)Application.Current).Container.Resolve<IApiService>();
            Composition = await apiService.GetPromotions();
        }
    }
}
