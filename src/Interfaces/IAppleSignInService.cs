using System.Threading.Tasks;
using TelbeLor.Models;

namespace TelbeLor.Interfaces
{
    /// <summary>
    /// Sign in with Apple; each platform implements it.
    /// </summary>
    public interface IAppleSignInService
    {
        Task<AppleAccount> SignInAsync();
    }
}
