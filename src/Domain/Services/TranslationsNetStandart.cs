using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelbeLor.Domain.Services
{
    /// <summary>
    /// The texts of the route pages in each culture; a key with no text in that culture comes back
    /// as it is.
    /// </summary>
    public class TranslationsNetStandart
    {
        public const string ACTUAL_ROUTE_PAGE_TITLE = "ACTUAL_ROUTE_PAGE_TITLE";

        public static TranslationsNetStandart Instance { get; } = new TranslationsNetStandart();

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>
        {
            { "es-AR:" + ACTUAL_ROUTE_PAGE_TITLE, "Mi viaje actual" },
            { "pt-PT:" + ACTUAL_ROUTE_PAGE_TITLE, "A minha viagem atual" }
        };

        public Task<string> Translate(string key, string culture)
        {
            return Task.FromResult(_texts.TryGetValue(culture + ":" + key, out var text) ? text : key);
        }
    }
}
