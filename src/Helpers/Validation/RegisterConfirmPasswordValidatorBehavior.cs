/*
 * Compares the confirmation with Password exactly, case and blanks included. Empty text is never
 * valid, and while Password is null no text matches it.
 */
using Xamarin.Forms;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Valid when the confirmation is filled and equals Password.
    /// </summary>
    public class RegisterConfirmPasswordValidatorBehavior : EntryValidationBehavior
    {
        /// <summary>
        /// Rechecking when Password changes keeps IsValid correct when the first password is edited
        /// after the confirmation was typed.
        /// </summary>
        public static readonly BindableProperty PasswordProperty =
            BindableProperty.Create(nameof(Password), typeof(string), typeof(RegisterConfirmPasswordValidatorBehavior), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RegisterConfirmPasswordValidatorBehavior)bindable).Revalidate());

        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// With Password "abc1", the text "abc1" is valid, while "abc" and "Abc1" are not.
        /// </summary>
        protected override bool Check(string text) => text.Length > 0 && text == Password;
    }
}
