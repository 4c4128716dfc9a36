namespace TelbeLor.Helpers.DTO
{
    /// <summary>
    /// A registration with the id and code of the phone number's SMS check.
    /// </summary>
    public class Register_DTO
    {
        public User_DTO User { get; set; }

        public string Guid { get; set; }

        public string Code { get; set; }
    }
}
