// Phone stand-in: the Xamarin.Forms calls that a platform makes and an app cannot (enabling a
// page, raising a gesture), reached as a platform assembly would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;

namespace Phone
{
    static class Internals
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", Flags);
        static readonly MethodInfo Tapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", Flags);
        static readonly MethodInfo Swiped = typeof(SwipeGestureRecognizer).GetMethod("SendSwiped", Flags);

        public static void EnablePlatform(Page page)
        {
            if (!(bool)IsPlatformEnabled.GetValue(page))
                IsPlatformEnabled.SetValue(page, true);
        }

        public static void SendTapped(TapGestureRecognizer tap, View view) => Tapped.Invoke(tap, new object[] { view });

        public static void SendSwiped(SwipeGestureRecognizer swipe, View view, SwipeDirection direction) => Swiped.Invoke(swipe, new object[] { view, direction });
    }

    /// <summary>Counts the app's HTTP requests in flight, so the phone waits for their answers.</summary>
    static class HttpActivity
    {
        static int _inFlight;
        static bool _listening;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Listen()
        {
            if (_listening)
                return;
            _listening = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                            Interlocked.Increment(ref _inFlight);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                            Interlocked.Decrement(ref _inFlight);
                    }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }));
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;

            public Observer(Action<T> next)
            {
                _next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => _next(value);
        }
    }
}
