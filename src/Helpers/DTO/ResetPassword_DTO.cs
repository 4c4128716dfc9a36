/*
 * A password reset: the e-mail, the reset code, and the new password typed twice.
 */
namespace TelbeLor.Helpers.DTO
{
    public class ResetPassword_DTO
    {
        public string Email { get; set; }

        public string Code { get; set; }

        public string NewPassword { get; set; }

        public string NewPasswordConfirmed { get; set; }
    }
}
