/*
 * Builds ordered lists of string values for HTML content. The contacts list holds the patient's
 * external id, and the general info list holds the product name, the API version and the licenses
 * HTML, in that order.
 */
using MyDoseCoach.Models;
using MyDoseCoach.Resources;
using MyDoseCoach.Resources.Localization;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace MyDoseCoach.Utils
{
    public class HTMLParametersUtils
    {
        private static List<string> GetEmptyListOfStrings()
        {
            return new List<string>();
        }

        public static List<string> GetContactsParameters(PatientEntry patient)
        {
            List<string> parameters = GetEmptyListOfStrings();
            parameters.Add(patient.ExternalId);
            return parameters;
        }

        public static List<string> GetGeneralInfoParameters()
        {
            List<string> parameters = GetEmptyListOfStrings();

            var productName = Strings.product_name;
            parameters.Add(productName);

            string versionNameAndBuildNumber = "";
            string apiVersion = Preferences.Get(Constants.ApiVersionID, null);
            string apiBuild = Preferences.Get(Constants.ApiBuildVersionID, null);
            // Shows "version (build)" only when both saved values are present; otherwise it shows
            // "--".
            string versionString = string.Format("{0}", !string.IsNullOrWhiteSpace(apiVersion) && !string.IsNullOrWhiteSpace(apiBuild) ? apiVersion + " (" + apiBuild + ")" : "--");
            versionNameAndBuildNumber += versionString;
            parameters.Add(versionNameAndBuildNumber);

            string licensesHtml = ResourceLoader.GetEmbeddedResourceString("licenses.html");

            string appVersion = AppInfo.VersionString;
            string appBuild = AppInfo.BuildString;

            if (!string.IsNullOrWhiteSpace(appVersion) && !string.IsNullOrWhiteSpace(appBuild))
            {
                licensesHtml = string.Format(licensesHtml, appVersion + " (" + appBuild.Replace(appVersion + ".", "") + ")");
            }

            parameters.Add(licensesHtml);

            return parameters;
        }
    }
}
