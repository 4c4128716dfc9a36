/*
 * A shop from the API with its address and contact. Latitude and Longitude arrive as text and need
 * parsing before they can be used as coordinates.
 */
namespace TelbeLor.Helpers.DTO
{
    public class MobileStore_DTO
    {
        public string Name { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Locality { get; set; }

        public string PostalCode { get; set; }

        public string Contact { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }
    }
}
