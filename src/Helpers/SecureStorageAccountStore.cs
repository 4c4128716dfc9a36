/*
 * Keeps one JSON list of accounts per service, stored under the service id as the secure-storage
 * key. SaveAsync reads that list, drops any account with the same Username, appends the new one
 * and writes the whole list back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// Keeps the social sign-in accounts of each service as JSON in the secure storage.
    /// </summary>
    public static class SecureStorageAccountStore
    {
        public static async Task SaveAsync(Account account, string serviceId)
        {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // Removing by Username first makes a save replace the older entry instead of adding a
            // duplicate.
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);
            await SecureStorage.SetAsync(serviceId, JsonConvert.SerializeObject(accounts));
        }

        public static async Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
        {
            var json = await SecureStorage.GetAsync(serviceId);
            // A service with nothing stored yields an empty list, so SaveAsync can always add to
            // it.
            return json == null ? new List<Account>() : JsonConvert.DeserializeObject<List<Account>>(json).ToList();
        }

        public static void RemoveAccounts()
        {
            // Clears the app's entire secure storage, not only the accounts of one service.
            SecureStorage.RemoveAll();
        }
    }
}
