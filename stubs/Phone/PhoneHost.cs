// Phone stand-in: starts the app headless on its UI thread and carries out the person's typed
// commands, printing the screen once it has stopped changing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Navigation;
using TelbeLor;
using TelbeLor.Domain.Models.FirebaseModels;
using TelbeLor.Infraestructure;
using TelbeLor.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class PhoneHost
    {
        public const string DefaultApi = "http://127.0.0.1:5080/api/";

        readonly UiThread _ui = new UiThread();
        readonly Screen _screen = new Screen();
        readonly List<object> _dialogs = new List<object>();
        readonly List<string> _opened = new List<string>();
        readonly List<string> _errors = new List<string>();
        Page _appearedPage;

        public App App { get; private set; }

        /// <summary>Starts the app with its settings and secure storage in dataFolder, against the API at api.</summary>
        public string Start(string api, string dataFolder)
        {
            Xamarin.Essentials.Platform.DataFolder = dataFolder;
            Plugin.Settings.CrossSettings.Folder = dataFolder;
            HttpActivity.Listen();
            // A phone's system never leaves the app's timers and network callbacks waiting for a thread.
            ThreadPool.GetMinThreads(out var workers, out var ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 16), Math.Max(ports, 16));
            _ui.Error += ex => { lock (_errors) _errors.Add("ERROR " + ex.GetBaseException()); };
            Xamarin.Essentials.Platform.UriOpened += OnUriOpened;
            _ui.Invoke(() =>
            {
                Device.PlatformServices = new PhonePlatformServices(_ui);
                Device.Info = new PhoneDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
                DependencyService.Register<IAppleSignInService, AppleSignInService>();
                // A real Forms platform answers these messages by showing a native dialog; here
                // the arguments are only queued, so the page's DisplayAlert or prompt task stays
                // pending until an answer or cancel command sets its result.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => { lock (_dialogs) _dialogs.Add(args); });
                MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => { lock (_dialogs) _dialogs.Add(args); });
                TelbeLor.Helpers.Settings.UrlApi = api;
                App = new App();
            });
            return WaitAndRender();
        }

        void OnUriOpened(Uri uri)
        {
            lock (_opened)
                _opened.Add("OPENED " + uri.OriginalString);
        }

        /// <summary>Turns the phone off, with the app's pending work.</summary>
        public void Stop()
        {
            _ui.Stop();
            Xamarin.Essentials.Platform.UriOpened -= OnUriOpened;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        /// <summary>Carries out one typed command and returns what the phone then shows.</summary>
        public string Execute(string command)
        {
            command = command.Trim();
            if (command.Length == 0)
                return "";
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string problem;
            try
            {
                problem = _ui.Invoke(() => Do(verb, rest));
            }
            catch (Exception ex)
            {
                problem = ex.GetBaseException().Message;
            }
            if (problem != null)
                return "?? " + problem + "\n";
            return WaitAndRender();
        }

        string Do(string verb, string rest)
        {
            var page = Screen.VisiblePage(Application.Current.MainPage);
            var elements = _screen.Elements(page);
            switch (verb)
            {
                case "show":
                    return null;
                case "type":
                    {
                        var (placeholder, text) = Split(rest);
                        var entry = elements.Select(e => e.Element).OfType<InputView>()
                            .FirstOrDefault(e => (e as Entry)?.Placeholder == placeholder || (e as Editor)?.Placeholder == placeholder);
                        if (entry == null)
                            return "no entry " + placeholder;
                        if (!entry.IsEnabled)
                            return "entry " + placeholder + " is disabled";
                        entry.Text = text;
                        return null;
                    }
                case "tap":
                    return Tap(elements.Select(e => e.Element).ToList(), rest);
                case "toggle":
                    {
                        var switches = elements.Select(e => e.Element).OfType<Xamarin.Forms.Switch>().ToList();
                        if (!int.TryParse(rest, out var n) || n < 1 || n > switches.Count)
                            return "no switch " + rest;
                        switches[n - 1].IsToggled = !switches[n - 1].IsToggled;
                        return null;
                    }
                case "pick":
                    {
                        var (title, item) = Split(rest);
                        var picker = elements.Select(e => e.Element).OfType<Picker>().FirstOrDefault(p => p.Title == title);
                        if (picker == null)
                            return "no picker " + title;
                        var index = picker.Items.IndexOf(item);
                        if (index < 0)
                            return "no item " + item;
                        picker.SelectedIndex = index;
                        return null;
                    }
                case "answer":
                case "cancel":
                    return Answer(verb == "cancel" ? null : rest);
                case "back":
                    {
                        var main = Application.Current.MainPage;
                        if (main is MasterDetailPage masterDetail && masterDetail.IsPresented)
                            masterDetail.IsPresented = false;
                        else if (!main.SendBackButtonPressed())
                            return "nothing to go back to";
                        return null;
                    }
                case "menu":
                    {
                        if (!(Application.Current.MainPage is MasterDetailPage masterDetail))
                            return "no menu on this screen";
                        masterDetail.IsPresented = true;
                        return null;
                    }
                case "refresh":
                    {
                        var refresh = Ancestors(page).OfType<RefreshView>().FirstOrDefault()
                            ?? elements.Select(e => e.Element).OfType<RefreshView>().FirstOrDefault();
                        if (refresh == null)
                            return "nothing to refresh";
                        refresh.IsRefreshing = true;
                        return null;
                    }
                case "swipe":
                    {
                        if (!Enum.TryParse<SwipeDirection>(rest, true, out var direction))
                            return "swipe up, down, left or right";
                        foreach (var view in elements.Select(e => e.Element).OfType<View>())
                        {
                            // The first view in tree order whose recognizer covers the direction
                            // gets the swipe, wherever it lies on the page, unlike a real swipe,
                            // which reaches only the views under the finger.
                            var swipe = view.GestureRecognizers.OfType<SwipeGestureRecognizer>().FirstOrDefault(g => g.Direction.HasFlag(direction));
                            if (swipe != null)
                            {
                                Internals.SendSwiped(swipe, view, direction);
                                return null;
                            }
                        }
                        return "nothing to swipe " + rest;
                    }
                case "notify":
                    {
                        var space = rest.IndexOf(' ');
                        var typeName = space < 0 ? rest : rest.Substring(0, space);
                        var type = typeof(NotificationBase).Assembly.GetType(typeof(NotificationBase).Namespace + "." + typeName);
                        if (type == null || !typeof(NotificationBase).IsAssignableFrom(type))
                            return "no notification " + typeName;
                        var notification = (NotificationBase)Activator.CreateInstance(type);
                        notification.Extra = JsonConvert.DeserializeObject<NotificationExtra>(space < 0 ? "{}" : rest.Substring(space + 1)) ?? new NotificationExtra();
                        FirebaseNotificationHandler.OnNotificationOpened(notification);
                        return null;
                    }
                case "open":
                    {
                        var navigation = App.Container.Resolve<INavigationService>();
                        ((IPageAware)navigation).Page = page;
                        navigation.NavigateAsync(rest).ContinueWith(t => { lock (_errors) _errors.Add("ERROR " + t.Exception.GetBaseException()); }, TaskContinuationOptions.OnlyOnFaulted);
                        return null;
                    }
                default:
                    return "unknown command " + verb;
            }
        }

        static IEnumerable<Element> Ancestors(Element element)
        {
            for (; element != null; element = element.Parent)
                yield return element;
        }

        static (string, string) Split(string text)
        {
            var equals = text.IndexOf('=');
            return equals < 0 ? (text.Trim(), "") : (text.Substring(0, equals).Trim(), text.Substring(equals + 1).Trim());
        }

        string Tap(List<Element> elements, string text)
        {
            var target = elements.FirstOrDefault(e => Screen.TextOf(e) == text)
                ?? elements.FirstOrDefault(e => Screen.TextOf(e)?.Contains(text) == true);
            if (target == null)
                return "nothing shows " + text;
            if (target is Button button)
            {
                if (!button.IsEnabled)
                    return "button " + text + " is disabled";
                ((IButtonController)button).SendClicked();
                return null;
            }
            foreach (var view in Ancestors(target).OfType<View>())
            {
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    // No finger lands anywhere: the first TapGestureRecognizer found walking up
                    // from the element whose text matched gets the tap, whether or not that view
                    // is on top where a real touch would fall.
                    Internals.SendTapped(tap, view);
                    return null;
                }
            }
            return text + " does nothing when tapped";
        }

        string Answer(string reply)
        {
            object dialog;
            lock (_dialogs)
                dialog = _dialogs.FirstOrDefault();
            if (dialog == null)
                return "no dialog is open";
            if (dialog is AlertArguments alert)
            {
                if (reply != null && reply != alert.Accept && reply != alert.Cancel)
                    return "the alert's buttons are " + string.Join(" and ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null));
                // The oldest queued dialog is answered, whatever page raised it; a reply equal to
                // Accept resolves the alert true, while its Cancel text or the cancel command
                // resolves it false, and a cancelled prompt resolves null.
                alert.SetResult(reply != null && reply == alert.Accept);
            }
            else
                ((PromptArguments)dialog).SetResult(reply);
            lock (_dialogs)
                _dialogs.Remove(dialog);
            return null;
        }

        /// <summary>Waits until the app has been quiet and the screen unchanged for a while, then renders it.</summary>
        string WaitAndRender()
        {
            var clock = Stopwatch.StartNew();
            string last = null;
            var stableSince = 0L;
            while (true)
            {
                Thread.Sleep(100);
                var now = _ui.Invoke(() => Snapshot(), quiet: true);
                if (now != last)
                {
                    last = now;
                    stableSince = clock.ElapsedMilliseconds;
                }
                // Unlike a real screen, which changes continuously, output is produced only once
                // the app settles: the rendered text unchanged for 600 ms, the UI thread idle for
                // 500 ms and no HTTP request in flight, or after 15 seconds regardless.
                var quiet = clock.ElapsedMilliseconds - stableSince >= 600 && _ui.IdleMilliseconds >= 500 && HttpActivity.InFlight == 0;
                if (quiet || clock.ElapsedMilliseconds > 15000)
                    break;
            }
            var text = new StringBuilder(last);
            lock (_opened)
            {
                foreach (var line in _opened)
                    text.Append(line).Append('\n');
                _opened.Clear();
            }
            lock (_errors)
            {
                foreach (var line in _errors)
                    text.Append(line).Append('\n');
                _errors.Clear();
            }
            return text.ToString();
        }

        /// <summary>Does what a platform does as the screen changes (pages enabled, appearing), then renders.</summary>
        string Snapshot()
        {
            var root = Application.Current?.MainPage;
            foreach (var page in Screen.AllPages(root))
                Internals.EnablePlatform(page);
            var visible = Screen.VisiblePage(root);
            if (visible != _appearedPage)
            {
                // Appearing and Disappearing are sent from this polling only when the visible page
                // differs between two snapshots, so a page pushed and popped within one 100 ms
                // poll never gets them, where a real platform sends them on each navigation.
                _appearedPage?.SendDisappearing();
                _appearedPage = visible;
                visible?.SendAppearing();
            }
            var text = new StringBuilder(_screen.Render(root));
            lock (_dialogs)
            {
                foreach (var dialog in _dialogs)
                {
                    if (dialog is AlertArguments alert)
                        text.Append($"ALERT {alert.Title}: {alert.Message} [{string.Join("|", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]\n");
                    else if (dialog is PromptArguments prompt)
                        text.Append($"PROMPT {prompt.Title}: {prompt.Message}\n");
                }
            }
            return text.ToString();
        }
    }
}
