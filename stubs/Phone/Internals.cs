// Phone stand-in: the Xamarin.Forms calls that a platform makes and an app cannot (enabling a
// page, raising a gesture), reached as a platform assembly would.
using System.Diagnostics.Metrics;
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
        static long _inFlight;
        static MeterListener _listener;

        public static long InFlight => Interlocked.Read(ref _inFlight);

        public static void Listen()
        {
            if (_listener != null)
                return;
            _listener = new MeterListener
            {
                InstrumentPublished = (instrument, listener) =>
                {
                    if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                        listener.EnableMeasurementEvents(instrument);
                }
            };
            // The http.client.active_requests counter reports +1 when a request starts and -1 when
            // it ends, so summing each change gives the number of requests still open.
            _listener.SetMeasurementEventCallback<long>((instrument, change, tags, state) => Interlocked.Add(ref _inFlight, change));
            _listener.Start();
        }
    }
}
