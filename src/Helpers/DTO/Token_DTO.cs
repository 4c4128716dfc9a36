namespace TelbeLor.Helpers.DTO
{
    /// <summary>
    /// A sign-in's answer: the API token and the customer's card number and name.
    /// </summary>
    public class Token_DTO
    {
        public string token { get; set; }

        public string customercard { get; set; }

        public string cname { get; set; }
    }
}
