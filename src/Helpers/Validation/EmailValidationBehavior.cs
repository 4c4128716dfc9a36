using System.Text.RegularExpressions;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Valid when the text is an e-mail address.
    /// </summary>
    public class EmailValidationBehavior : EntryValidationBehavior
    {
        internal const string EmailPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        protected override bool Check(string text) => Regex.IsMatch(text.Trim(), EmailPattern);
    }
}
