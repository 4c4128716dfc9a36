// Stand-in for Sharpnado.MaterialFrame: a Frame holding the material settings that the XAML sets;
// no blur is drawn.
using Xamarin.Forms;

namespace Sharpnado.MaterialFrame
{
    public class MaterialFrame : Frame
    {
        public enum Theme { Light, Dark, Acrylic, AcrylicBlur }

        public enum BlurStyle { Light, ExtraLight, Dark }

        public static readonly BindableProperty MaterialThemeProperty = BindableProperty.Create(nameof(MaterialTheme), typeof(Theme), typeof(MaterialFrame), Theme.Light);
        public static readonly BindableProperty MaterialBlurStyleProperty = BindableProperty.Create(nameof(MaterialBlurStyle), typeof(BlurStyle), typeof(MaterialFrame), BlurStyle.Light);

        public Theme MaterialTheme { get => (Theme)GetValue(MaterialThemeProperty); set => SetValue(MaterialThemeProperty, value); }

        public BlurStyle MaterialBlurStyle { get => (BlurStyle)GetValue(MaterialBlurStyleProperty); set => SetValue(MaterialBlurStyleProperty, value); }
    }
}
