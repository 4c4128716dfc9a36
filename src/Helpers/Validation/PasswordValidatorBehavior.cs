/*
 * Counts every character, blanks included, against MinPasswordLenght. With the default of 0, any
 * text is valid, even empty text.
 */
using Xamarin.Forms;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Valid when the password has at least MinPasswordLenght characters.
    /// </summary>
    public class PasswordValidatorBehavior : EntryValidationBehavior
    {
        public static readonly BindableProperty MinPasswordLenghtProperty =
            BindableProperty.Create(nameof(MinPasswordLenght), typeof(int), typeof(PasswordValidatorBehavior), 0);

        public int MinPasswordLenght
        {
            get => (int)GetValue(MinPasswordLenghtProperty);
            set => SetValue(MinPasswordLenghtProperty, value);
        }

        /// <summary>
        /// Changing MinPasswordLenght does not recheck; the new length applies from the next text
        /// change.
        /// </summary>
        protected override bool Check(string text) => text.Length >= MinPasswordLenght;
    }
}
