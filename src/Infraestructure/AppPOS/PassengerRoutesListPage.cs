/*
 * The passenger's trips screen: a fixed title and one static text label, with no data.
 */
using Xamarin.Forms;

namespace TelbeLor.Infraestructure.AppPOS
{
    /// <summary>
    /// The passenger's routes.
    /// </summary>
    public class PassengerRoutesListPage : ContentPage
    {
        public PassengerRoutesListPage()
        {
            Title = "Viagens";
            Content = new Label { Text = "As suas viagens" };
        }
    }
}
