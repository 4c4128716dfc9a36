namespace TelbeLor.DTO
{
    /// <summary>
    /// A social account's user info as the provider sends it.
    /// </summary>
    public class User
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }
    }
}
