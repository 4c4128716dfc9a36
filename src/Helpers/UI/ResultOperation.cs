/*
 * The page binds the loading indicator, the visibility, the colour and the message separately.
 * SetProperty raises PropertyChanged only when a value actually changes.
 */
using Prism.Mvvm;

namespace TelbeLor.Helpers.UI
{
    /// <summary>
    /// The visible outcome of an operation: a loading state, then a coloured text.
    /// </summary>
    public class ResultOperation : BindableBase
    {
        private bool _isLoading;
        private bool _isVisible;
        /// <summary>
        /// A colour kept as text, which the view's binding must turn into a colour.
        /// </summary>
        private string _color;
        private string _text;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public string Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }
    }
}
