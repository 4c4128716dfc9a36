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

            // ContinueWith runs even if the fetch faulted, and then t.Result throws. It also runs
            // without the UI context, and the returned Task.CompletedTask is only wrapped.
            RoutesImplementation.GetRouteById(RouteID).ContinueWith(t =>
            {
                Title = t.Result.TypeStr;

                ItemsCollection = t.Result.Stop.ToObservableCollection();

                var limit = ItemsCollection.Count();
                var counter = 0;
                // The limit is taken before any insert, so items pushed past the end by inserts
                // are not scanned.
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
                    }
                    if (ItemsCollection[i].Name == "Panteón Congregación")
                    {
                        ItemsCollection = ItemsCollection.AddInPosition(new StopsResponse { StopPositionString = "↑" }, i);
                        t.Result.Stop = ItemsCollection.ToList();
                        counter++;
                        i++;
                    }

                        // The loop stops once both markers are added. If either name is missing or
                        // repeats, marker counts differ.
                        if(counter == 2)
                            break;
                }

                // Value throws if the departure or duration time is null. Point2 is departure plus
                // duration, for example 14:00 + 01:30 = 15:30.
                Point1 = new LargeTimePlanOption(t.Result.My_Departure_Time.Value);
                Point2 = new LargeTimePlanOption(t.Result.My_Departure_Time.Value.Add(t.Result.Duration_Time.Value));

                return Task.CompletedTask;
            });
        }

        private LargeTimePlanOption _point1;
        private LargeTimePlanOption _point2;
        public ObservableCollection<StopsResponse> ItemsCollection { get; set; }
        public LargeTimePlanOption Point1 { get => _point1; set => SetProperty(ref _point1, value); }
        public LargeTimePlanOption Point2 { get => _point2; set => SetProperty(ref _point2, value); }


        
        private async void GetPageTitle()
        {
            Title = await TranslationsNetStandart.Instance.Translate(TranslationsNetStandart.ACTUAL_ROUTE_PAGE_TITLE, "es-AR");
        }        
    }
}
