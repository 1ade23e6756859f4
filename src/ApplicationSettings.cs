/*
 * Holds the user's persisted configuration, a user name and an email-or-URL value, as a data
 * contract stamped with a Version, and declares the contracts for loading, saving and deleting it
 * and for reading an assembly version. New instances get LatestVersion, so a stored copy with any
 * other Version fails IsLatestVersion and MobileApplicationData replaces it with a fresh one.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace Caltafen.uReset.Mobile.Reset
{
    [DataContract(Namespace = "http://schemas.dalnovik.com/SPR")]
    public class ApplicationSettings
    {
        private const int LatestVersion = 2;

        [DataMember]
        public int Version { get; set; }

        public ApplicationSettings()
        {
            Version = LatestVersion;
        }

        public bool IsLatestVersion => Version == LatestVersion;
        /// <summary>
        /// True for a null or empty EmailOrUrl, so both a new instance and one after Clear report
        /// that configuration is needed.
        /// </summary>
        public bool UserEmailAddressNeedsToBeConfigured => string.IsNullOrEmpty(EmailOrUrl);
        public string DeviceType => "Mobile app";

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string EmailOrUrl { get; set; }

        public void Clear()
        {
            EmailOrUrl = string.Empty;
            UserName = string.Empty;
        }
    }

    public interface IAssemblyInformationProvider
    {
        Version GetVersion(System.Reflection.Assembly assembly);
    }

    public interface IApplicationSettingsPersister
    {
        ApplicationSettings Load();
        void Save(ApplicationSettings settings);
        void Delete();
    }
}
