/*
 * A promotion from the API: title, image, link, regular price, discounted price, and the discount
 * as a whole number.
 */
namespace TelbeLor.Helpers.DTO
{
    public class MobilePromotion_DTO
    {
        public string Title { get; set; }

        public string ImgSrc { get; set; }

        public string UrlLink { get; set; }

        public decimal Price { get; set; }

        public decimal DiscountPrice { get; set; }

        public int DiscountValue { get; set; }
    }
}
