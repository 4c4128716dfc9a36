using System.Text.RegularExpressions;

namespace TelbeLor.Helpers.Validation
{
    public class RegisterEmailValidatorBehavior : EntryValidationBehavior
    {
        /// <summary>
        /// Spaces around the text are trimmed before the pattern check.
        /// </summary>
        protected override bool Check(string text) => Regex.IsMatch(text.Trim(), EmailValidationBehavior.EmailPattern);
    }
}
