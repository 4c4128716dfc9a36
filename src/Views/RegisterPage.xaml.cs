/*
 * Code-behind for a Xamarin.Forms page that loads its XAML layout and keeps the gender picker from
 * holding its first entry.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelbeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
        }

        void Picker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Choosing the first entry clears the selection instead, so that entry never stays
            // selected.
            if (GenderPicker.SelectedIndex == 0)
            {
                GenderPicker.SelectedItem = null;
            }
        }
    }
}
