// Stand-in for Prism.Forms (Prism.Navigation): path navigation between the pages registered for
// navigation, with the navigation-aware calls on pages and their view models.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public NavigationParameters()
        {
        }

        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                Add(WebUtility.UrlDecode(parts[0]), parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "");
            }
        }

        public object this[string key] => _values.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// Add replaces a key already present, so a parameter passed to NavigateAsync overrides the
        /// same key from a segment's query. Prism's parameters keep both entries, and its indexer
        /// gives the first.
        /// </summary>
        public void Add(string key, object value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _values.GetEnumerator();
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    public interface IDestructible
    {
        void Destroy();
    }

    /// <summary>Given the page that a navigation service navigates from.</summary>
    public interface IPageAware
    {
        Page Page { get; set; }
    }

    public interface INavigationPageOptions
    {
        bool ClearNavigationStackOnNavigation { get; }
    }

    public interface INavigationService
    {
        Task<bool> GoBackAsync();

        Task NavigateAsync(string name);

        Task NavigateAsync(string name, NavigationParameters parameters);

        Task NavigateAsync(Uri uri);

        Task NavigateAsync(Uri uri, NavigationParameters parameters);
    }

    /// <summary>
    /// The navigation service of one page (or of the application when Page is null). A path that
    /// starts with "/" or "app:///" replaces the application's main page; any other path is pushed
    /// onto the page's navigation stack, or becomes the Detail when navigating from a
    /// MasterDetailPage.
    /// </summary>
    public class PageNavigationService : INavigationService, IPageAware
    {
        internal static readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>();

        readonly IContainerProvider _container;

        public Page Page { get; set; }

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        public Task NavigateAsync(string name) => NavigateAsync(name, null);

        public Task NavigateAsync(Uri uri) => NavigateAsync(uri.OriginalString, null);

        public Task NavigateAsync(Uri uri, NavigationParameters parameters) => NavigateAsync(uri.OriginalString, parameters);

        public async Task NavigateAsync(string name, NavigationParameters parameters)
        {
            var absolute = name.StartsWith("/") || name.StartsWith("app:///") || Page == null;
            var path = name.StartsWith("app:///") ? name.Substring(7) : name;
            var segments = path.Split('/').Where(s => s.Length > 0).ToList();
            if (segments.Count == 0)
                return;

            var created = new List<KeyValuePair<Page, NavigationParameters>>();
            foreach (var segment in segments)
            {
                var query = segment.IndexOf('?');
                var key = query < 0 ? segment : segment.Substring(0, query);
                var segmentParameters = new NavigationParameters(query < 0 ? "" : segment.Substring(query));
                if (parameters != null)
                    foreach (var pair in parameters)
                        segmentParameters.Add(pair.Key, pair.Value);
                if (!Pages.TryGetValue(key, out var pageType))
                    throw new ArgumentException($"No page registered for navigation as '{key}'.");
                var page = (Page)_container.Resolve(pageType);
                if (page is NavigationPage navigation)
                    HandleGoBack(navigation);
                created.Add(new KeyValuePair<Page, NavigationParameters>(page, segmentParameters));
            }

            foreach (var pair in created)
                Call<INavigatingAware>(pair.Key, a => a.OnNavigatingTo(pair.Value));

            var leftPage = absolute ? CurrentPage(Application.Current.MainPage) : CurrentPage(Page);
            var removed = new List<Page>();
            var pages = created.Select(p => p.Key).ToList();
            if (absolute)
            {
                removed.AddRange(AllPages(Application.Current.MainPage));
                Application.Current.MainPage = Chain(pages);
            }
            else if (Page is MasterDetailPage masterDetail)
            {
                removed.AddRange(AllPages(masterDetail.Detail));
                masterDetail.Detail = Chain(pages);
                masterDetail.IsPresented = false;
            }
            else
            {
                var navigationPage = Page as NavigationPage ?? Page.Parent as NavigationPage;
                // Here a page outside any NavigationPage gets the path as a new main page, whereas
                // Prism pushes it modally onto that page.
                if (navigationPage == null)
                {
                    removed.AddRange(AllPages(Application.Current.MainPage));
                    Application.Current.MainPage = Chain(pages);
                }
                else
                {
                    for (var i = 0; i < pages.Count; i++)
                    {
                        if (pages[i] is NavigationPage || pages[i] is MasterDetailPage)
                        {
                            await navigationPage.PushAsync(Chain(pages.Skip(i).ToList()), false);
                            break;
                        }
                        await navigationPage.PushAsync(pages[i], false);
                    }
                }
            }

            if (leftPage != null)
                Call<INavigatedAware>(leftPage, a => a.OnNavigatedFrom(created.Last().Value));
            foreach (var page in removed.Distinct())
                Call<IDestructible>(page, d => d.Destroy());
            foreach (var pair in created)
                Call<INavigatedAware>(pair.Key, a => a.OnNavigatedTo(pair.Value));
        }

        /// <summary>Pops the page; the navigation page tells the pages, as for the system's back button.</summary>
        public async Task<bool> GoBackAsync()
        {
            var navigationPage = Page as NavigationPage ?? Page?.Parent as NavigationPage;
            if (navigationPage == null || navigationPage.Navigation.NavigationStack.Count < 2)
                return false;
            await navigationPage.PopAsync(false);
            return true;
        }

        /// <summary>A page popped (back button or GoBackAsync) is left and destroyed, and the revealed one told.</summary>
        static void HandleGoBack(NavigationPage navigationPage)
        {
            navigationPage.Popped += (sender, e) =>
            {
                // On a pop, Prism also puts the navigation mode into these parameters; here they
                // are empty.
                Call<INavigatedAware>(e.Page, a => a.OnNavigatedFrom(new NavigationParameters()));
                Call<IDestructible>(e.Page, d => d.Destroy());
                Call<INavigatedAware>(navigationPage.CurrentPage, a => a.OnNavigatedTo(new NavigationParameters()));
            };
        }

        /// <summary>Builds the page tree of one path: a MasterDetailPage takes the next page as Detail,
        /// a NavigationPage takes the rest as its stack.</summary>
        static Page Chain(IList<Page> pages)
        {
            var root = pages[0];
            var rest = pages.Skip(1).ToList();
            if (rest.Count == 0)
                return root;
            if (root is MasterDetailPage masterDetail)
                masterDetail.Detail = Chain(rest);
            else if (root is NavigationPage navigationPage)
            {
                if (rest[0] is NavigationPage || rest[0] is MasterDetailPage)
                    navigationPage.PushAsync(Chain(rest), false);
                else
                    foreach (var page in rest)
                        navigationPage.PushAsync(page, false);
            }
            else
                throw new InvalidOperationException($"{root.GetType().Name} cannot hold {rest[0].GetType().Name}.");
            return root;
        }

        static Page CurrentPage(Page page)
        {
            switch (page)
            {
                case MasterDetailPage masterDetail:
                    return CurrentPage(masterDetail.Detail);
                case NavigationPage navigationPage:
                    return CurrentPage(navigationPage.CurrentPage);
                default:
                    return page;
            }
        }

        static IEnumerable<Page> AllPages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            if (page is MasterDetailPage masterDetail)
                foreach (var child in AllPages(masterDetail.Detail))
                    yield return child;
            if (page is NavigationPage navigationPage)
                foreach (var child in navigationPage.Navigation.NavigationStack.ToList().SelectMany(AllPages))
                    yield return child;
        }

        static void Call<T>(Page page, Action<T> action) where T : class
        {
            if (page == null)
                return;
            if (page is T aware)
                action(aware);
            if (page.BindingContext is T contextAware && !ReferenceEquals(page.BindingContext, page))
                action(contextAware);
        }
    }
}
