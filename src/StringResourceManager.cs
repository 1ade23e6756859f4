/*
 * Holds the singleton table of UI strings: Initialize loads the default language file through the
 * given loader, and LoadStrings later swaps in a table for a named culture. The lookup tries the
 * culture's own file, then its parent's unless the parent is the invariant culture, then the
 * default file; for example "fr-CA" uses a fr-CA file, else fr, else the default.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Caltafen.uReset.Mobile.Reset
{
    public class StringResourceManager
    {
        private static StringResourceManager _instance;

        private readonly IStringTableFileLoader _documentLoader;

        private StringResourceManager(IStringTableFileLoader documentLoader)
        {
            _documentLoader = documentLoader;
            Strings = new Strings(documentLoader.LoadDefaultLanguageFile());
        }

        public static StringResourceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("Call MobileApplicationServices.Initialize() first");
                }
                return _instance;
            }
        }

        public Strings Strings { get; private set; }

        /// <summary>
        /// Each call builds a new manager, loading the default strings, and replaces the previous
        /// instance.
        /// </summary>
        public static StringResourceManager Initialize(IStringTableFileLoader documentLoader)
        {
            _instance = new StringResourceManager(documentLoader);
            return _instance;
        }

        public void LoadStrings(string cultureName)
        {
            Strings = new Strings(LoadXmlDocument(LoadCulture(cultureName)));
        }

        private static CultureInfo LoadCulture(string cultureName)
        {
            // A null, empty or unrecognized culture name falls back to the current UI culture; the
            // bare catch absorbs the exception CultureInfo throws for unknown names.
            if (string.IsNullOrEmpty(cultureName))
            {
                return CultureInfo.CurrentUICulture;
            }

            try
            {
                return new CultureInfo(cultureName);
            }
            catch
            {
                return CultureInfo.CurrentUICulture;
            }
        }

        private XDocument LoadXmlDocument(CultureInfo culture)
        {
            if (_documentLoader.LanguageFileExists(culture))
            {
                return _documentLoader.LoadLanguageFile(culture);
            }

            if (culture.Parent != CultureInfo.InvariantCulture && _documentLoader.LanguageFileExists(culture.Parent))
            {
                return _documentLoader.LoadLanguageFile(culture.Parent);
            }

            return _documentLoader.LoadDefaultLanguageFile();
        }
    }
}
