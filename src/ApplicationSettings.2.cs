using System;
using System.Security.Cryptography;

namespace Caltafen.uReset.Mobile.Reset
{
    public interface IAssemblyInformationProvider
    {
        Version GetVersion(System.Reflection.Assembly assembly);
    }

    /// <summary>
    /// Stores, reads back and removes ApplicationSettings.
    /// </summary>
    public interface IApplicationSettingsPersister
    {
        ApplicationSettings Load();
        void Save(ApplicationSettings settings);
        void Delete();
    }
    
}
