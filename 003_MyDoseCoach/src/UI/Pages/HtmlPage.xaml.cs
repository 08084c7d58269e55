using System;
using System.Collections.Generic;
using MyDoseCoach.Models;
using MyDoseCoach.PlatformAPI;
using MyDoseCoach.Resources.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HtmlPage : BaseTitlePage
    {
        public const string HtmlCommand_AGREE = "AGREE";
        public const string HtmlCommand_NEXT = "NEXT";
        public const string HtmlCommand_AGREE_SCIENTIFIC = "AGREE_SCIENTIFIC";
        public const string HtmlCommand_DISAGREE_SCIENTIFIC = "DISAGREE_SCIENTIFIC";
        public const string HtmlCommand_AGREE_SCIENTIFIC_CHANGED = "AGREE_SCIENTIFIC_CHANGED";
        public const string HtmlCommand_DISAGREE_SCIENTIFIC_CHANGED = "DISAGREE_SCIENTIFIC_CHANGED";
        public const string HtmlCommand_REVOKE_PRIVACY_CONSENT = "RevokePrivacyConsent";
        public const string HtmlCommand_EMAIL = "mailto:";
        public const string HtmlCommand_PHONE = "tel:";


        private HtmlPage(bool isBody, string loadingResource, (string url, string text) buttonRight, (string url, string text) buttonLeft, List<string> args = null, bool showBackButtonPage = true)
        {
            this.InitializeComponent();

            // When showBackButtonPage is false, the left title button is removed.
            if (!showBackButtonPage)
            {
                this.LeftButtonStyle = LeftButtonStyle.None;
            }
            // On iOS the bottom margin is the safe-area bottom inset, so content clears the home
            // indicator; other platforms use a fixed 10.
            this.frameMain.Margin = new Thickness(10, 10, 10, Device.RuntimePlatform == Device.iOS ? PlatformAPI.PlatformAPI.GetSafeArea().Bottom : 10);

            // isBody chooses whether loadingResource is passed as HTML text or as a resource
            // reference. Both paths pass the same wrapper file, text colour and args.
            if (isBody)
            {
                this.webView.LoadHTMLBody(loadingResource, buttonRight, buttonLeft, Color.Black, "link_wrapper.html", args);
            }
            else
            {
                this.webView.LoadResourceHtml(loadingResource, buttonRight, buttonLeft, Color.Black, "link_wrapper.html", args);
            }
        }

        async void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                this.IsBusy = true;

                // This prefix matches both http and https.
                if (e.Url.StartsWith("http"))
                {
                    // Cancel is set before the first await, because an async void handler returns
                    // to the event raiser at that point, and a later assignment could come too
                    // late to stop the navigation.
                    e.Cancel = true;
                    if (await App.DisplayAlert(Strings.OPENLINK_Title, Strings.OPENLINK_Description, Strings.OK, Strings.CANCEL))
                    {
                        await Browser.OpenAsync(e.Url);
                    }

                    return;
                }
                if (e.Url.StartsWith("command://"))
                {
                    // The patient is read up front because the scientific-research commands need
                    // its ExternalId.
                    PatientEntry patEntry = App.MDCDatabase.Patient();

                    e.Cancel = true;
                    string command = e.Url.Replace("command://", "");
                    switch (command)
                    {
                        case HtmlCommand_AGREE:
                            // This records acceptance of the EULA and marks the privacy page as
                            // pending. The flags are written before Start is called again.
                            Preferences.Set("showEulaPage", false);
                            Preferences.Set("showPrivacyPage", true);
                            App.BootStrapCoord.Start();
                            break;
                        case HtmlCommand_NEXT:
                            Preferences.Set("showPrivacyPage", false);
                            Preferences.Set("showScientificResearch", true);
                            App.BootStrapCoord.Start();
                            break;
                        case HtmlCommand_AGREE_SCIENTIFIC:
                            await App.BootStrapCoord.UpdateScientificResearch(patEntry.ExternalId, true);
                            break;
                        case HtmlCommand_DISAGREE_SCIENTIFIC:
                            await App.BootStrapCoord.UpdateScientificResearch(patEntry.ExternalId, false);
                            break;

                        // Unlike the plain AGREE and DISAGREE scientific commands, the CHANGED
                        // variants call SetScientificResearch and then close this page.
                        case HtmlCommand_AGREE_SCIENTIFIC_CHANGED:
                            await App.BootStrapCoord.SetScientificResearch(patEntry.ExternalId, true);
                            await this.Close();
                            break;
                        case HtmlCommand_DISAGREE_SCIENTIFIC_CHANGED:
                            await App.BootStrapCoord.SetScientificResearch(patEntry.ExternalId, false);
                            await this.Close();
                            break;
                        case HtmlCommand_REVOKE_PRIVACY_CONSENT:
                            // Nothing happens unless the user confirms. On confirmation the
                            // database is cleared first, and then the app status is recomputed.
                            if (await App.DisplayAlert(Strings.RevokePrivacyConsent_Confirm_Title,
                                Strings.RevokePrivacyConsent_Confirm_Description, Strings.OK, Strings.CANCEL))
                            {
                                await App.MDCDatabase.ClearDb();
                                await App.StatusManager.UpdateAppStatus();
                            }
                            break;
                    }
                    return;
                }

                if (e.Url.StartsWith(HtmlCommand_EMAIL))
                {
                    e.Cancel = true;
                    // The whole mailto URL is handed to the launcher.
                    await Launcher.OpenAsync(new Uri (e.Url));
                    return;
                }

                if (e.Url.StartsWith(HtmlCommand_PHONE))
                {
                    e.Cancel = true;
                    // Only the text after the first colon is dialled, so "tel:12345" opens the
                    // dialer with "12345".
                    PhoneDialer.Open(e.Url.Split(":", StringSplitOptions.None)[1]);
                }

            }
            catch (Exception ex)
            {
                // Any failure in the handling above is shown to the user instead of propagating
                // out of the async void handler.
                await App.DisplayAlert ("Error", ex.Message);
            }
            finally
            {
                // The finally block also runs on the early returns above, so IsBusy is reset on
                // every path.
                this.IsBusy = false;
            }
        }



        /// <summary>
        /// Show new HTML Page
        /// </summary>
        /// <param name="htmlResources">Html resources.</param>
        /// <param name="title">Title.</param>
        /// <param name="parameters">Parameters.</param>
        public static void Show(string htmlResources, string title, List<string> parameters = null)
        {
            // Empty url/text tuples are passed for both buttons.
            HtmlPage page = new HtmlPage(true, htmlResources, ("", ""), ("", ""), parameters)
            {
                Title = title
            };
            page.Show(false);
        }

        /// <summary>
        /// Get The HTMLPage
        /// </summary>
        /// <returns>The html page.</returns>
        /// <param name="htmlResources">Html resources.</param>
        /// <param name="title">Title.</param>
        /// <param name="buttonRight">Button right.</param>
        public static HtmlPage GetHtmlPage(string htmlResources, string title, (string url, string text) buttonRight, (string url, string text) buttonLeft, bool showBackButtonPage = true)
        {
            // Unlike Show, this returns the page without displaying it and passes no args.
            return new HtmlPage(true, htmlResources, buttonRight, buttonLeft, null, showBackButtonPage)
            {
                Title = title,
            };
        }


        /// <summary>
        /// Get The HTMLPage
        /// </summary>
        /// <returns>The html page.</returns>
        /// <param name="htmlResources">Html resources link.</param>
        /// <param name="title">Title.</param>
        /// <param name="buttonRight">Button right.</param>
        public static HtmlPage GetHtmlPage(string htmlResources, string title, (string url, string text) buttonRight, bool showBackButtonPage = true)
        {
            // With this overload the left button is always the empty ("", "") tuple.
            return HtmlPage.GetHtmlPage(htmlResources, title, buttonRight, ("", ""), showBackButtonPage);
        }
    }
}
