/*
 * Loads XML documents for a culture or the default, and tells whether a culture's file exists.
 */
using System.Globalization;
using System.Xml.Linq;

namespace Caltafen.uReset.Mobile.Reset
{
    public interface IStringTableFileLoader
    {
        XDocument LoadDefaultLanguageFile();
        XDocument LoadLanguageFile(CultureInfo culture);
        bool LanguageFileExists(CultureInfo culture);
    }
}
