/*
 * Validate first sets IsValid from Check. Then, if ConfirmPassword is bound and not empty, it
 * writes whether the confirmation equals the password to IsConfirmPasswordValid. Both results flow
 * out through OneWayToSource bindings. Changing a rule or ConfirmPassword does not recheck by
 * itself; the change takes effect at the password entry's next text change.
 */
using System.Linq;
using Xamarin.Forms;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Checks the password's rules and, where a confirmation is bound, whether it still matches
    /// the confirmation (IsConfirmPasswordValid).
    /// </summary>
    public class RegisterPasswordValidatorBehavior : EntryValidationBehavior
    {
        /// <summary>
        /// Defaults are a length of 0 and no digit or uppercase requirement, so every text passes
        /// until the page sets them.
        /// </summary>
        public static readonly BindableProperty MinPasswordLenghtProperty =
            BindableProperty.Create(nameof(MinPasswordLenght), typeof(int), typeof(RegisterPasswordValidatorBehavior), 0);

        public static readonly BindableProperty PasswordRequireDigitProperty =
            BindableProperty.Create(nameof(PasswordRequireDigit), typeof(bool), typeof(RegisterPasswordValidatorBehavior), false);

        public static readonly BindableProperty PasswordRequireUppercaseProperty =
            BindableProperty.Create(nameof(PasswordRequireUppercase), typeof(bool), typeof(RegisterPasswordValidatorBehavior), false);

        public static readonly BindableProperty ConfirmPasswordProperty =
            BindableProperty.Create(nameof(ConfirmPassword), typeof(string), typeof(RegisterPasswordValidatorBehavior), null);

        /// <summary>
        /// Written by the behavior and read by the page through its binding, like IsValid.
        /// </summary>
        public static readonly BindableProperty IsConfirmPasswordValidProperty =
            BindableProperty.Create(nameof(IsConfirmPasswordValid), typeof(bool), typeof(RegisterPasswordValidatorBehavior), false, BindingMode.OneWayToSource);

        public int MinPasswordLenght
        {
            get => (int)GetValue(MinPasswordLenghtProperty);
            set => SetValue(MinPasswordLenghtProperty, value);
        }

        public bool PasswordRequireDigit
        {
            get => (bool)GetValue(PasswordRequireDigitProperty);
            set => SetValue(PasswordRequireDigitProperty, value);
        }

        public bool PasswordRequireUppercase
        {
            get => (bool)GetValue(PasswordRequireUppercaseProperty);
            set => SetValue(PasswordRequireUppercaseProperty, value);
        }

        public string ConfirmPassword
        {
            get => (string)GetValue(ConfirmPasswordProperty);
            set => SetValue(ConfirmPasswordProperty, value);
        }

        public bool IsConfirmPasswordValid
        {
            get => (bool)GetValue(IsConfirmPasswordValidProperty);
            set => SetValue(IsConfirmPasswordValidProperty, value);
        }

        protected override void Validate(string text)
        {
            // Sets IsValid first, so the password rules are judged even when no confirmation is
            // bound.
            base.Validate(text);
            // IsSet skips the check when ConfirmPassword was never given a value. An empty
            // confirmation leaves IsConfirmPasswordValid as it was, so a confirmation not yet
            // typed is not flagged.
            if (IsSet(ConfirmPasswordProperty) && !string.IsNullOrEmpty(ConfirmPassword))
                IsConfirmPasswordValid = ConfirmPassword == text;
        }

        protected override bool Check(string text)
        {
            // With a length of 8 and both requirements on, "Secret12" passes: it has 8 characters,
            // the digit 1 and the capital S. "secret12" fails for lack of an uppercase letter.
            // char.IsUpper accepts any Unicode uppercase letter.
            return text.Length >= MinPasswordLenght
                && (!PasswordRequireDigit || text.Any(char.IsDigit))
                && (!PasswordRequireUppercase || text.Any(char.IsUpper));
        }
    }
}
