/*
 * How the user signs in. NONE means no social account, which SocialLoginNameConverter treats like
 * an e-mail registration.
 */
namespace TelbeLor.Helpers
{
    public enum SocialLoginType
    {
        NONE,
        FACEBOOK,
        GOOGLE,
        APPLE
    }
}
