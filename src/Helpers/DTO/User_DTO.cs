/*
 * A user registering by e-mail, with name, password, phone number, customer card and gender.
 */
namespace TelbeLor.Helpers.DTO
{
    public class User_DTO
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string PhoneNumber { get; set; }

        public string CustomerCard { get; set; }

        public string Gender { get; set; }
    }
}
