using System.IdentityModel.Tokens.Jwt;

namespace TelbeLor.Models
{
    /// <summary>
    /// An Apple sign-in as the platform's service gives it.
    /// </summary>
    public class AppleAccount
    {
        public string Email { get; set; }

        public string UserId { get; set; }

        public string RefreshToken { get; set; }

        public string AccessToken { get; set; }

        public JwtSecurityToken IdToken { get; set; }
    }
}
