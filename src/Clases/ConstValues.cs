namespace TelbeLor.Clases
{
    public static class ConstValues
    {
        /// <summary>Settings key of the flag that the user chose to go on with this version.</summary>
        public const string USER_UPDATED_APP = "USER_UPDATED_APP";

        public const string STORE_URL = "https://play.google.com/store/apps";
    }
}
