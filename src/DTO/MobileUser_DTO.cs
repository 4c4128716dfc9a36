namespace TelbeLor.DTO
{
    /// <summary>
    /// The customer's profile as the API sends and takes it.
    /// </summary>
    public class MobileUser_DTO
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public string Gender { get; set; }

        public string SAGE_Name { get; set; }

        public string SAGE_Email { get; set; }

        public string SAGE_NIF { get; set; }

        public string SAGE_Address1 { get; set; }

        public string SAGE_Address2 { get; set; }

        public string SAGE_PostalCode { get; set; }
    }
}
