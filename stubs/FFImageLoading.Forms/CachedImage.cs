// Stand-in for FFImageLoading.Forms: CachedImage is a plain Image with the properties the XAML
// sets, and ImageService holds the configuration the app changes.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        /// <summary>
        /// Only stored here. FFImageLoading decodes the image at the view's size when this is true,
        /// but this class draws it as Image does.
        /// </summary>
        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder
        {
            get => (ImageSource)GetValue(LoadingPlaceholderProperty);
            set => SetValue(LoadingPlaceholderProperty, value);
        }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public TimeSpan CacheDuration { get; set; } = TimeSpan.FromDays(30);
    }
}

namespace FFImageLoading
{
    public static class ImageService
    {
        public static Config.Configuration Configuration { get; } = new Config.Configuration();
    }
}
