/*
 * Switches the app's colour theme by replacing the application's merged resource dictionaries with
 * one of several cached theme dictionaries. A drug name is mapped to a product-type number, that
 * number is saved in preferences, and ChangeTheme then runs on the main thread to swap the
 * dictionary and update CurrentTheme. The theme instances are shared static state, each created on
 * first use.
 */
namespace MyDoseCoach.UI.Themes
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using MyDoseCoach.Data;
    using MyDoseCoach.Utils;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    /// <summary>
    /// Theme manager.
    /// </summary>
    public class ThemesManager
    {
        /// <summary>
        /// PublicationOnly lets racing threads each build an instance but keeps only one, so later
        /// switches to a theme reuse the same dictionary.
        /// </summary>
        private static readonly Lazy<Lantus> Lantus = new Lazy<Lantus>(() => new Lantus(), LazyThreadSafetyMode.PublicationOnly);
        private static readonly Lazy<Neutral> Neutral = new Lazy<Neutral>(() => new Neutral(), LazyThreadSafetyMode.PublicationOnly);
        private static readonly Lazy<Toujeo> Toujeo = new Lazy<Toujeo>(() => new Toujeo(), LazyThreadSafetyMode.PublicationOnly);
        private static readonly Lazy<Generic> Generic = new Lazy<Generic>(() => new Generic(), LazyThreadSafetyMode.PublicationOnly);
        private static readonly Lazy<Soliqua> Soliqua = new Lazy<Soliqua>(() => new Soliqua(), LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Gets CurrentTheme.
        /// </summary>
        public static ResourceDictionary CurrentTheme { get; private set; } = new Neutral();

        /// <summary>
        /// Change theme.
        /// </summary>
        /// <param name="theme">
        /// Theme name.
        /// </param>
        public static void ChangeTheme(int theme)
        {
            var resources = Application.Current.Resources.MergedDictionaries;

            if (resources != null)
            {
                // Clearing removes every merged dictionary, not only the previous theme, leaving
                // just the chosen theme merged.
                resources.Clear();

                // Any number not matched below, including Generic's own value, falls to the
                // Generic theme.
                switch (theme)
                {
                    case (int)LocalDb.ProductType.Lantus: CurrentTheme = Lantus.Value; break;
                    case (int)LocalDb.ProductType.Neutral: CurrentTheme = Neutral.Value; break;
                    case (int)LocalDb.ProductType.Toujeo: CurrentTheme = Toujeo.Value; break;
                    case (int)LocalDb.ProductType.Soliqua: CurrentTheme = Soliqua.Value; break;
                    default: CurrentTheme = Generic.Value; break;
                }

                resources.Add(CurrentTheme);
                Logger.LogInformation(theme + " theme loaded.", nameof(ChangeTheme));
            }
        }

        /// <summary>
        /// Set current theme for the app based on drug name.
        /// </summary>
        /// <param name="drugName">
        /// Drug name.
        /// </param>
        /// <returns>
        /// Result task.
        /// </returns>
        public static async Task SetThemeForAppBasedOnDrug(string drugName)
        {
            int theme;

            // Matching is a case-insensitive substring test in this order, so a name containing
            // both lantus and toujeo gets Lantus; Toujeo SoloStar becomes toujeo solostar and maps
            // to Toujeo. drugName must not be null.
            switch (drugName.ToLower())
            {
                case string name when name.Contains("lantus"): theme = (int)LocalDb.ProductType.Lantus; break;
                case string name when name.Contains("toujeo"): theme = (int)LocalDb.ProductType.Toujeo; break;
                case string name when name.Contains("soliqua"): theme = (int)LocalDb.ProductType.Soliqua; break;
                default: theme = (int)LocalDb.ProductType.Generic; break;
            }

            // The number is saved under currentTheme before the UI changes.
            Preferences.Set("currentTheme", theme);

            // ChangeTheme edits Application resources, so it runs on the main thread; the returned
            // task completes after the switch.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                ChangeTheme(theme);

                await Task.Yield();
            });
        }
    }
}
