using System;
using System.Linq;
using System.Threading.Tasks;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;
using static MyDoseCoach.Models.LocalizedFile;

namespace MyDoseCoach.Managers
{
    /// <summary>
    /// The documents the care server publishes (terms, privacy, research consent, user guide,
    /// contact, general information), kept as LocalizedFile rows so they can be shown offline.
    /// </summary>
    public static class SymenixResources
    {
        /// <summary>
        /// Asks the server for every document type, giving the version already stored, and keeps
        /// what it sends: variant documents under the care plan's variant, the others under the
        /// app's language.
        /// </summary>
        public static async Task GetResourcesFromRemote()
        {
            if (App.NetworkManager?.IsInitialized != true)
            {
                return;
            }

            var variant = App.MDCDatabase.GetLastCarePlan()?.Variant ?? "";
            var language = CultureRegionHelper.FallbackLanguage;
            var types = Enum.GetValues(typeof(LocalizedFileType)).Cast<LocalizedFileType>();
            var request = new DocumentsRequest()
            {
                Assets = types.Select(t => new DocumentContentRequest()
                {
                    Type = (int)t,
                    Version = StoredFile(t, variant, language)?.Version ?? 0
                }).ToArray()
            };

            var response = await App.NetworkManager.GetDocuments(request);
            if (!response.Success || response.Data == null)
            {
                Logger.LogInformation($"{response.StatusCode} {response.ErrorMessage}", nameof(GetResourcesFromRemote));
                return;
            }

            foreach (var file in response.Data.Where(d => d.Assets != null).SelectMany(d => d.Assets))
            {
                var stored = StoredFile(file.FileType, variant, language);
                if (stored == null)
                {
                    file.ISOType = file.GetFileType(!String.IsNullOrWhiteSpace(variant));
                    file.ISO2 = file.ISOType == ISOTypeEnum.Variant ? variant : language;
                    await App.MDCDatabase.SaveLocalizedFileAsync(file);
                }
                else if (stored.Version != file.Version || stored.FileContent != file.FileContent)
                {
                    stored.Version = file.Version;
                    stored.FileContent = file.FileContent;
                    await App.MDCDatabase.SaveLocalizedFileAsync(stored);
                }
            }
        }

        /// <summary>
        /// The stored document of this type for the variant or language given. IsSymenixResource
        /// is true when none has been received yet: the document is then the app's own notice,
        /// which nobody can agree to.
        /// </summary>
        public static (bool IsSymenixResource, string Document) GetResourceType(LocalizedFileType fileType, string iso2)
        {
            var file = App.MDCDatabase.GetLocalizedFile(fileType, iso2);
            if (file == null || String.IsNullOrWhiteSpace(file.FileContent))
            {
                return (true, "<p>" + Strings.ERROR_NETWORKING_PROBLEM + "</p>");
            }
            return (false, file.FileContent);
        }

        static LocalizedFile StoredFile(LocalizedFileType fileType, string variant, string language)
        {
            var isoType = new LocalizedFile() { FileType = fileType }.GetFileType(!String.IsNullOrWhiteSpace(variant));
            var iso2 = isoType == ISOTypeEnum.Variant ? variant : language;
            return App.MDCDatabase.LocalizedFiles.Where(x => x.FileType == fileType && x.ISOType == isoType && x.ISO2 == iso2).OrderBy(x => x.Version).LastOrDefault();
        }
    }
}
