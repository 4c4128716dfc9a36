/*
 * A user signing in through a social account: the profile fields, the provider's access token, and
 * one id field for each of Facebook, Google and Apple.
 */
namespace TelbeLor.Helpers.DTO
{
    public class UserSocial_DTO
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string AccessToken { get; set; }

        public string PhoneNumber { get; set; }

        public string FacebookId { get; set; }

        public string GoogleId { get; set; }

        public string AppleId { get; set; }

        public string Gender { get; set; }
    }
}
