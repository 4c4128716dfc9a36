/*
 * Holds the app's name as a compile-time constant for code to share.
 */
namespace TelbeLor.Helpers
{
    public class Constants
    {
        public const string AppName = "TelbeVia";
    }
}
