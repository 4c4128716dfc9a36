/*
 * Each property reads and writes one value in CrossSettings.Current, stored under the property's
 * own name; renaming a property therefore loses what was stored before. A getter returns its
 * default until a value is set: empty text for the strings, 0 for Balance, 1 for CurrentRouteId,
 * and DateTime.MinValue for BalanceUpdatedAt.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// The app's stored values, kept by Plugin.Settings between runs.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fetched on every access rather than cached, so each read uses the current settings
        /// instance.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static string UrlApi
        {
            // Once a value is stored, it replaces this built-in default for every later read.
            get => AppSettings.GetValueOrDefault(nameof(UrlApi), "http://127.0.0.1:5080/api/");
            set => AppSettings.AddOrUpdateValue(nameof(UrlApi), value);
        }

        public static string TokenValue
        {
            // Reads give empty text, never null, while nothing is stored.
            get => AppSettings.GetValueOrDefault(nameof(TokenValue), "");
            set => AppSettings.AddOrUpdateValue(nameof(TokenValue), value);
        }

        public static string Ccard
        {
            get => AppSettings.GetValueOrDefault(nameof(Ccard), "");
            set => AppSettings.AddOrUpdateValue(nameof(Ccard), value);
        }

        public static string CName
        {
            get => AppSettings.GetValueOrDefault(nameof(CName), "");
            set => AppSettings.AddOrUpdateValue(nameof(CName), value);
        }

        public static string Terms
        {
            get => AppSettings.GetValueOrDefault(nameof(Terms), "");
            set => AppSettings.AddOrUpdateValue(nameof(Terms), value);
        }

        public static string TermsDate
        {
            get => AppSettings.GetValueOrDefault(nameof(TermsDate), "");
            set => AppSettings.AddOrUpdateValue(nameof(TermsDate), value);
        }

        public static double Balance
        {
            // Stays 0 until a balance is stored.
            get => AppSettings.GetValueOrDefault(nameof(Balance), 0d);
            set => AppSettings.AddOrUpdateValue(nameof(Balance), value);
        }

        /// <summary>The passenger's current route, which the current route page shows.</summary>
        public static int CurrentRouteId
        {
            // Reads 1, not 0, while nothing is stored, so a page reading it gets route 1 before
            // any route was set.
            get => AppSettings.GetValueOrDefault(nameof(CurrentRouteId), 1);
            set => AppSettings.AddOrUpdateValue(nameof(CurrentRouteId), value);
        }

        public static DateTime BalanceUpdatedAt
        {
            // Stays DateTime.MinValue until a time is stored, so comparing against that value
            // tells whether a time was ever saved.
            get => AppSettings.GetValueOrDefault(nameof(BalanceUpdatedAt), DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(nameof(BalanceUpdatedAt), value);
        }
    }
}
