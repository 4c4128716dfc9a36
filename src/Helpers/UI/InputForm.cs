using Prism.Mvvm;

namespace TelbeLor.Helpers.UI
{
    /// <summary>
    /// The state of one form of a page: shown, editable, its text and whether its button works.
    /// </summary>
    public class InputForm : BindableBase
    {
        private bool _isVisible;
        private bool _isEnabled;
        private string _textValue;
        private bool _isButtonEnabled;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public string TextValue
        {
            get => _textValue;
            set => SetProperty(ref _textValue, value);
        }

        public bool IsButtonEnabled
        {
            get => _isButtonEnabled;
            set => SetProperty(ref _isButtonEnabled, value);
        }
    }
}
