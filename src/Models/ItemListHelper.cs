namespace TelbeLor.Models
{
    /// <summary>
    /// A news item or day product.
    /// </summary>
    public class ItemListHelper
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string ImgSrc { get; set; }

        public string UrlLink { get; set; }
    }
}
