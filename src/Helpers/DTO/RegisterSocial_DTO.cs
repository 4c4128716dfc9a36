/*
 * A social-account registration with the same Guid and Code pair as Register_DTO.
 */
namespace TelbeLor.Helpers.DTO
{
    public class RegisterSocial_DTO
    {
        public UserSocial_DTO User { get; set; }

        public string Guid { get; set; }

        public string Code { get; set; }
    }
}
