using Xamarin.Forms;

namespace TelbeLor.Infraestructure.AppPOS
{
    /// <summary>
    /// The passenger's home, opened on the given tab.
    /// </summary>
    public class HomePage : ContentPage
    {
        public HomePage(int selectedTab)
        {
            SelectedTab = selectedTab;
            Title = "Início";
            Content = new Label { Text = "Início" };
        }

        public int SelectedTab { get; }
    }
}
