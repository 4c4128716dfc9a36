using System.Text.RegularExpressions;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Valid for a Portuguese number: nine digits starting with 2 or 9.
    /// </summary>
    public class RegisterPhoneNumberValidatorBehavior : EntryValidationBehavior
    {
        protected override bool Check(string text) => Regex.IsMatch(text.Trim(), "^[29][0-9]{8}$");
    }
}
