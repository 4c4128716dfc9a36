/*
 * A password change: the account's e-mail, its current password, and the new password typed twice.
 */
namespace TelbeLor.Helpers.DTO
{
    public class ChangePassword_DTO
    {
        public string Email { get; set; }

        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }

        public string NewPasswordConfirmed { get; set; }
    }
}
