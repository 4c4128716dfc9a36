// Stand-in for Acr.UserDialogs: PromptAsync is a Forms prompt (Page.DisplayPromptAsync), so the
// platform shows it; Ok and Text are as the person answered.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum InputType { Default, Email, Name, Number, DecimalNumber, Password, NumericPassword, Phone, Url }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }

        public string Text { get; }
    }

    public interface IUserDialogs
    {
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, System.Threading.CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new FormsUserDialogs();

        class FormsUserDialogs : IUserDialogs
        {
            public async Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, System.Threading.CancellationToken? cancelToken = null)
            {
                // Only Number and Phone change the keyboard here, and cancelToken is ignored.
                // Acr.UserDialogs also masks Password entry and closes the prompt when the token
                // is cancelled.
                var keyboard = inputType == InputType.Number || inputType == InputType.Phone ? Keyboard.Numeric : Keyboard.Default;
                var text = await Application.Current.MainPage.DisplayPromptAsync(title, message, okText ?? "Ok", cancelText ?? "Cancel", placeholder, -1, keyboard);
                return new PromptResult(text != null, text);
            }
        }
    }
}
