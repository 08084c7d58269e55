/*
 * Collects fixed values shared across the app: preference and analytics names, blood glucose and
 * dose bounds, unit strings, notification ids, time-check thresholds and the input masks for
 * numeric entries.
 */
using MyDoseCoach.Extensions;
using MyDoseCoach.Resources.Localization;
using System;
using Xamarin.Forms;

namespace MyDoseCoach.Utils
{
    public class Constants
    {
        // SCHEMES AND SPECIAL PAGES
        public const string JaltedexScheme = "jaltedex-mydosecoach";
        public const string JaltedexResetScheme = "jaltedex-mydosecoach-pwd-reset"; //This will be used for the reset password etc.
        public const string JaltedexResetPwd = "ResetPassword";

        // ANALYTICS EVENT KEYS
        public const string AnalyticsEventCategoryError = "Error";
        /// <summary>
        /// Category names sent with analytics events; changing one sends later events under a
        /// different category.
        /// </summary>
        public const string AnalyticsEventCategoryAlert = "Alert";
        public const string AnalyticsEventCategoryActivation = "Activation";
        public const string AnalyticsEventCategoryApplicationLaunch = "ApplicationLaunch";
        public const string AnalyticsEventCategoryLowBG = "Low BG";
        public const string AnalyticsEventCategoryDoseSuggestion = "Dose Suggestion";
        public const string AnalyticsEventCategorySave = "Save";
        public const string AnalyticsEventLearnMore = "Learn More";
        public const string AnalyticsEventResources = "Resources";
        public const string AnalyticsEventSystemSettings = "System Settings";
        public const string AnalyticsEventVariant = "Variant";
        public const string AnalyticsEventCarePlanVersion = "Care Plan Version";
        public const string AnalyticsEventScientificResearch = "Scientific Research Consent";
        public const string AnalyticsEventPayerCode = "Payer Code";
        //----------------------------

        // PERSISTENT DICTIONARY KEYS
        public const string IsFirstTime = "isFirstTime";
        /// <summary>
        /// Keys for values kept in persistent storage; changing a key leaves any value saved under
        /// the old key unread.
        /// </summary>
        public const string ShowPrivacyPage = "showPrivacyPage";
        public const string ShowEulaPage = "showEulaPage";
        public const string ShowScientificResearchPage = "showScientificResearch";
        public const string ShowWizardPage = "showWizardPage";
        public const string ShowSetPassword = "showSetPassword";
        public const string SessionExpiration = "sessionExpiration";
        public const int SessionDurationInMinutes = 15;
        //-------------------------------------
        
        // LIMITS
        public const int FBGHighBound = 600; //mgDl
        /// <summary>
        /// Together with FBGHighBound, these set the accepted fasting reading range in mg/dL; for
        /// mmol/L plans the out-of-bounds dialog shows them as 1.1 and 33.3.
        /// </summary>
        public const int FBGLowBound = 20; //mgDl
        /// <summary>
        /// Two dose ceilings in units, one for each insulin case named here; the floor of 0 applies
        /// to both.
        /// </summary>
        public const int DoseHighBoundNotSoliqua = 300; //UI
        public const int DoseHighBoundSoliqua = 99;
        public const int DoseLowBound = 0;
        public const string DOSEUOM = "units";
        /// <summary>
        /// Compared exactly with a care plan's BgUOM to decide whether values are shown and entered
        /// in mmol/L.
        /// </summary>
        public const string MMOL = "mmol/L";
        public const string MG = "mg/dL";
        
        //-------------------------------------

        //SETTINGS SHARED PREFS KEYS
        public const string MockTimeOffsetMilliseconds = "mockTimeOffsetMilliseconds";
        public const string MockTimeEnabled = "mockEnabled";
        public const string MockTimePaused = "mockTimePaused";

        //BUILD NUMBER KEYS
        public const string ApiVersionID = "apiVersionID";
        public const string ApiBuildVersionID = "apiBuildID";

        //NOTIFICATION IDS
        public const int FBG_NOTIFICATION_ID = 0;
        public const int INSULIN_NOTIFICATION_ID = 1;
        public const string REMINDERS = "reminders";

        // CLIENT CHECK

        public const string ClientCheckIsProduction =  "ClientCheckIsProduction";

        //THEME
        public const string CurrentTheme = "currentTheme";
        //SERVER
        public const string ServerSyncUUID = "UUID";
        //SERVER CARE PLANS
        public const string ServerSyncCpId = "cpid";

        //TIME INTEGRITY
        public const int WrongTimeDelta = 300;
        /// <summary>
        /// The largest allowed change between the first and the last stored verification delta over
        /// the past seven days; anything beyond it sets a 24-hour lockout.
        /// </summary>
        public const int MaxLocalizedTimeDelta = 11100; // 3 hours *3600 sec + 5min*60sec
        /// <summary>
        /// Days of verification history, counted back from the server date, that the lockout check
        /// looks at.
        /// </summary>
        public const int SevenDays = 7;
        public const int SecondsPerHour = 3600;
        public const string TimeShiftDetectionSetting = "timeShiftDetection";
        /// <summary>
        /// Holds the lockout end date; DateTime.MinValue stands for no lockout.
        /// </summary>
        public const string LockoutUntilDateKey = "LockoutUntilDate";

        //CP CURRENT VERSION
        public const int CurrentSupportedCarePlanVersion = 3;

        // STRINGS KEYS
        public const string HasConfirmedUnsupportedClient = "HAS_CONFIRMED_UNSUPPORTED_CLIENT";
        public const string SHARED_PREFERENCES_LAST_DOSE_WINDOWS_CLOSE_TIME_FOR_ADHERENCE_MESSAGES = "Shared_Preferences_Last_Dose_Windows_Close_Time_For_Adherence_Messages";
        public const string SHARED_PREFERENCE_LAST_TIME_WARNING_YOUR_CARE_PLAN_WILL_EXPIRE_SOON__WAS_SHOWN = "Shared_Preference_Last_Time";

        // STRINGS REGEXES FOR KEYBOARD MASKING
        public static string EntryDecimalPattern
        {
            get
            {
                string entryDecimalPattern = CultureRegionHelper.CurrentCultureInfo.NumberFormat.NumberDecimalSeparator.ToString().ToStringCulture();
                // On Android a separator other than a dot is widened to also accept '.', so with
                // ',' the character class becomes ',.'.
                if (Device.RuntimePlatform == Device.Android && entryDecimalPattern != ".")
                {
                    entryDecimalPattern += ".";
                }
                // The pattern rejects a leading separator, comma, space or 0, then allows up to
                // two digits and an optional separator followed by one digit. With '.' it reads
                // ^(?![., 0])\d{0,2}([.]\d?)? and accepts 12.5 and 4. It has no closing $, so on a
                // longer input only the allowed prefix matches.
                return "^(?![" + entryDecimalPattern + ", 0])\\d{0,2}([" + entryDecimalPattern + "]\\d?)?";
            }
        }

        /// <summary>
        /// Up to three digits with no leading zero; an empty string also matches.
        /// </summary>
        public const string EntryBGDigitPattern = @"^(?![0])\d{0,3}";
        /// <summary>
        /// Same as the BG pattern, plus the [0] alternative so that a dose of 0 still matches.
        /// </summary>
        public const string EntryInsulinDigitPattern = @"^(?![0])\d{0,3}|[0]";

        // PAYER CODE VARS
        public const string PAYER_CODE_EXPIRATION_DATE = "payerCodeExpirationDate";
        public const string PAYER_CODE_TYPE = "payerCodeType";
        public const string SHARED_PREFERENCES_LAST_TIME_PAYER_CODE_EXPIRATION_DIALOG_WAS_SHOWN = "lastTimePayerCodeAlert";

        public const string PAYER_CODE_TRIAL = "trial";
        public const string PAYER_CODE_STANDARD = "standard";

        // EXPORT DATA VAR
        public const string EXPORT_DATA_EMAIL = "exportDataEmail";

        // SCIENTIFIC RESEARCH VAR
        public const string SCIENTIFIC_RESEARCH_CHOICE = "scientificResearchChoice";
    }
}
