/*
 * Builds the current-route screen in code: a title, the list of stops with their markers, then the
 * departure and arrival labels. Every label is bound by path to an ActualRoutePageViewModel, which
 * is built for the route id held in Settings. The constructor first hands the page to the Prism
 * navigation service, then lays out the bindings, and sets the binding context last.
 */
using Prism.Navigation;
using Prism.Unity;
using TelbeLor.Domain.ViewModels;
using TelbeLor.Helpers;
using Xamarin.Forms;

namespace TelbeLor.Infraestructure.AppPOS
{
    /// <summary>
    /// The passenger's current route: its stops with their markers, departure and arrival.
    /// </summary>
    public class ActualRoutePage : ContentPage
    {
        public ActualRoutePage()
        {
            // The cast throws unless Application.Current is a PrismApplication, so this page can
            // only be built inside the running Prism app.
            var navigationService = ((PrismApplication)Application.Current).Container.Resolve<INavigationService>();
            ((IPageAware)navigationService).Page = this;
            this.SetBinding(TitleProperty, "Title");

            var stops = new StackLayout();
            // Each stop becomes one horizontal row, with its marker text beside its name.
            BindableLayout.SetItemTemplate(stops, new DataTemplate(() =>
            {
                var marker = new Label();
                marker.SetBinding(Label.TextProperty, "StopPositionString");
                var name = new Label();
                name.SetBinding(Label.TextProperty, "Name");
                return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { marker, name } };
            }));
            stops.SetBinding(BindableLayout.ItemsSourceProperty, "ItemsCollection");

            var title = new Label();
            title.SetBinding(Label.TextProperty, "Title");
            var departure = new Label();
            departure.SetBinding(Label.TextProperty, "Point1.Text");
            var arrival = new Label();
            arrival.SetBinding(Label.TextProperty, "Point2.Text");
            Content = new StackLayout { Children = { title, stops, departure, arrival } };

            BindingContext = new ActualRoutePageViewModel(navigationService, Settings.CurrentRouteId);
        }
    }
}
