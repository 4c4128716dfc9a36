using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TelbeLor.Domain.Models;
using TelbeLor.Domain.Models.Luggage;
using TelbeLor.Domain.Services;
using TelbeLor.Domain.ServicesResponse;
using TelbeLor.Infraestructure.AppPOS;
using TelbeLor.Infraestructure.ServiceHandler;
using TelbeLor.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace TelbeLor.Domain.ViewModels
{
    public class ActualRoutePageViewModel: ViewModelBase
    {
        /// <summary>
        /// Starts fetching the route in the constructor and fills the collections asynchronously,
        /// after construction returns.
        /// </summary>
        public ActualRoutePageViewModel(INavigationService navigationService, int RouteID)
            :base(navigationService)
        {
            GetPageTitle();

            // Re-translates the title when the app language is reloaded. The subscription is never
            // removed in this class.
            MessagingCenter.Subscribe<string>(this, "ReloadPageForTranslation", (sender) =>
            {
                GetPageTitle();

            });

            // ContinueWith runs even if the fetch failed; that case shows an alert. It runs on the
            // UI context of the caller, and the returned task is only wrapped.
            RoutesImplementation.GetRouteById(RouteID).ContinueWith(t =>
            {
                if (t.Status != TaskStatus.RanToCompletion)
                    return Application.Current.MainPage.DisplayAlert("TelbeVia", "Não foi possível conectar ao servidor, por favor tente mais tarde.", "Ok");

                Title = t.Result.TypeStr;

                ItemsCollection = t.Result.Stop.ToObservableCollection();

                var limit = ItemsCollection.Count();
                var counter = 0;
                // The limit is taken before any insert and grows with each insert, so every stop
                // is scanned.
                for(int i=0; i<limit;i++)
                {
                    if(ItemsCollection[i].Name == "Recoleta")
                    {
                        // Inserts an arrow marker before the named stop. After the insert, index i
                        // holds the marker and the stop moves to i + 1, which the loop steps over.
                        ItemsCollection = ItemsCollection.AddInPosition(new StopsResponse { StopPositionString = "←" }, i);
                        t.Result.Stop = ItemsCollection.ToList();
                        counter++;
                        i++;
                        limit++;
                    }
                    if (ItemsCollection[i].Name == "Panteón Congregación")
                    {
                        ItemsCollection = ItemsCollection.AddInPosition(new StopsResponse { StopPositionString = "↑" }, i);
                        t.Result.Stop = ItemsCollection.ToList();
                        counter++;
                        i++;
                        limit++;
                    }

                        // The loop stops once both markers are added. If either name is missing or
                        // repeats, marker counts differ.
                        if(counter == 2)
                            break;
                }

                // A time that is null is left unset. Point2 is departure plus duration, for example
                // 14:00 + 01:30 = 15:30.
                if (t.Result.My_Departure_Time.HasValue)
                    Point1 = new LargeTimePlanOption(t.Result.My_Departure_Time.Value);
                if (t.Result.My_Departure_Time.HasValue && t.Result.Duration_Time.HasValue)
                    Point2 = new LargeTimePlanOption(t.Result.My_Departure_Time.Value.Add(t.Result.Duration_Time.Value));

                return Task.CompletedTask;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private ObservableCollection<StopsResponse> _itemsCollection;
        private LargeTimePlanOption _point1;
        private LargeTimePlanOption _point2;
        public ObservableCollection<StopsResponse> ItemsCollection { get => _itemsCollection; set => SetProperty(ref _itemsCollection, value); }
        public LargeTimePlanOption Point1 { get => _point1; set => SetProperty(ref _point1, value); }
        public LargeTimePlanOption Point2 { get => _point2; set => SetProperty(ref _point2, value); }


        
        private async void GetPageTitle()
        {
            Title = await TranslationsNetStandart.Instance.Translate(TranslationsNetStandart.ACTUAL_ROUTE_PAGE_TITLE, "es-AR");
        }        
    }
}
