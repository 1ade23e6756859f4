/*
 * Finds and loads localized string tables embedded as XML resources in the executing assembly.
 * Resource names are filtered by an accepted prefix and an .xml ending. They are then matched on
 * an ending of ".Localization.Strings" plus an optional culture suffix, and the match is read into
 * an XDocument. Loading throws when nothing matches, while LanguageFileExists runs the same lookup
 * without throwing.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    using Caltafen.uReset.Mobile.Reset.Tools;

    public class StringTableFileLoader : IStringTableFileLoader
    {
        #region Static and local methods and members

        [SuppressMessage("Microsoft.Maintainability", "CA1502", Justification = "")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505", Justification = "")]
        [SuppressMessage("Microsoft.Maintainability", "CA1500", Justification = "")]
        private static bool HasValidResourceNamePrefix(string name)
        {
            // Null or empty names are rejected before StartsWith, which would throw on null.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // Both a dotted and an undotted prefix form are accepted.
            return name.StartsWith("Caltafen.uReset.Mobile.Reset.")
                   || name.StartsWith("CaltafenuResetMobileReset");
        }

        private static string[] GetTranslationsResourceNames()
        {
            return
                Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(
                    n => HasValidResourceNamePrefix(n) && n.EndsWith(".xml")).ToArray();
        }

        private static string GetFileSuffixFromCulture(CultureInfo culture)
        {
            // Null or invariant culture selects the neutral file with no suffix. French (France)
            // gives ".fr-FR", so the expected ending becomes ".Localization.Strings.fr-FR.xml".
            return culture == null || culture.Equals(CultureInfo.InvariantCulture)
                       ? string.Empty
                       : "." + culture.Name;
        }

        private static string GetResourceNameForCulture(CultureInfo culture, bool throwIfMissing = true)
        {
            Tracer.LogEntrance(culture);

            var files = GetTranslationsResourceNames();

            var expectedEnding = ".Localization.Strings" + GetFileSuffixFromCulture(culture) + ".xml";
            // SingleOrDefault throws InvalidOperationException if two resources share the ending.
            // No fallback to a parent culture is tried, so fr-FR does not find a ".fr" file.
            var resourceName = files
                .SingleOrDefault(n => HasValidResourceNamePrefix(n) && n.EndsWith(expectedEnding));

            if (resourceName == null)
            {
                if (throwIfMissing)
                {
                    // The error lists every candidate name in brackets to show what was available.
                    var resourceNames = string.Join(", ", files.Select(n => "[" + n + "]").ToArray());
                    throw Tracer.LogExit<ArgumentException>(new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Could not find the embedded string resource. Resources available: '{0}'",
                            resourceNames)));
                }
                else
                {
                    return null;
                }
            }

            return Tracer.LogExit(resourceName);
        }

        private static XDocument LoadDefaultLanguageFileImpl(CultureInfo culture)
        {
            // Passing true makes a missing resource raise ArgumentException before any stream is
            // opened.
            var resourceName = GetResourceNameForCulture(culture, true);

            using (
                Stream stream =
                    Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream(resourceName))
            {
                // Covers the case where the manifest stream cannot be opened for the found name.
                if (stream == null)
                {
                    throw new Exception("Could not load default language file");
                }

                using (var reader = new StreamReader(stream))
                {
                    return XDocument.Load(reader);
                }
            }
        }

        #endregion

        #region Implementation of IStringTableFileLoader

        public XDocument LoadDefaultLanguageFile()
        {
            // Null culture selects the neutral Strings.xml resource.
            return LoadDefaultLanguageFileImpl(null);
        }

        public XDocument LoadLanguageFile(CultureInfo culture)
        {
            return LoadDefaultLanguageFileImpl(culture);
        }

        /// <summary>
        /// Returns false instead of throwing when no resource matches the culture.
        /// </summary>
        public bool LanguageFileExists(CultureInfo culture)
        {
            var resourceName = GetResourceNameForCulture(culture, false);

            if (resourceName == null)
            {
                return false;
            }

            return GetTranslationsResourceNames().Contains(resourceName);
        }

        #endregion
    }
}
