/*
 * Reads the file version from an assembly's AssemblyFileVersionAttribute and parses it into a
 * Version. A missing or empty attribute yields new Version(), which is 0.0, and so does text that
 * Version.TryParse rejects.
 */
namespace Caltafen.uReset.Mobile.Reset.Android
{
    using System;
    using System.Linq;
    using System.Reflection;

    internal class AndroidAsssemblyInformationProvider : IAssemblyInformationProvider
    {
        public Version GetVersion(Assembly assembly)
        {
            AssemblyFileVersionAttribute fileInformationAttribute =
                assembly.GetCustomAttributes(false)
                    .OfType<AssemblyFileVersionAttribute>().SingleOrDefault();

            if (string.IsNullOrEmpty(fileInformationAttribute?.Version))
            {
                return new Version();
            }

            Version assemblyVersion;
            if (Version.TryParse(fileInformationAttribute.Version, out assemblyVersion) == false)
            {
                return new Version();
            }

            return assemblyVersion;
        }
    }
}
