using Xamarin.Forms;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Valid when the text, without surrounding blanks, has at least MinLenght characters.
    /// </summary>
    public class RegisterNameValidatorBehavior : EntryValidationBehavior
    {
        public static readonly BindableProperty MinLenghtProperty =
            BindableProperty.Create(nameof(MinLenght), typeof(int), typeof(RegisterNameValidatorBehavior), 1);

        public int MinLenght
        {
            get => (int)GetValue(MinLenghtProperty);
            set => SetValue(MinLenghtProperty, value);
        }

        protected override bool Check(string text) => text.Trim().Length >= MinLenght;
    }
}
