using Xamarin.Essentials;
using System;

namespace MyDoseCoach.Managers
{
    public class ConfigurationManager
    {
        public ConfigurationManager()
        {
        }

        /// <summary>
        /// Kept for legacy purposes
        /// </summary>
        public static bool IsProduction
        {
            get
            {
                return Preferences.Get("ClientCheckIsProduction", false);
            }
        }

        /// <summary>
        /// Returns null when no UUID has been stored yet.
        /// </summary>
        public static string GetServerSyncUUID()
        {
            return Preferences.Get("UUID", null);
        }

        /// <summary>
        /// Returns -1 when no plan ID has been stored, so any real plan ID triggers a new UUID.
        /// </summary>
        public static long GetServerSyncCpId()
        {
            return Preferences.Get("cpid", -1L);
        }

        /// <summary>
        /// Keeps one UUID per care plan. Calling again with the same plan ID keeps the stored UUID,
        /// and a different plan ID replaces it.
        /// </summary>
        public static void StoreServerSyncUUIDForObservations(long careID)
        {
            string storedUUID = GetServerSyncUUID();
            long storedCpId = GetServerSyncCpId();

            // Store this UUID if one has not already been stored, or the active careplan id differs from the one stored
            if (string.IsNullOrWhiteSpace(storedUUID) || storedCpId != careID)
            {
                string newUUID = Guid.NewGuid().ToString();
                Preferences.Set("UUID", newUUID);
                Preferences.Set("cpid", careID);
            }
        }
    }
}
