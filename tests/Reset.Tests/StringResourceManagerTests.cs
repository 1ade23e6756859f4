/*
 * Checks how StringResourceManager chooses a language table, and that the default table is
 * complete. The fake loader reports which culture files exist and returns one-entry tables whose
 * Working text is the culture name or "default", so the loaded text shows which file was picked.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    [Collection(AppSingletons.Name)]
    public class StringResourceManagerTests
    {
        /// <summary>
        /// Requesting sv-FI loads sv-FI when it exists, otherwise its parent culture sv, otherwise
        /// the default table.
        /// </summary>
        [Theory]
        [InlineData("sv-FI sv", "sv-FI", "sv-FI")]
        [InlineData("sv", "sv-FI", "sv")]
        [InlineData("de", "sv-FI", "default")]
        public void LoadStringsFallsBackToParentThenDefault(string available, string requested, string loaded)
        {
            var manager = StringResourceManager.Initialize(new FakeLoader(available.Split(' ')));

            manager.LoadStrings(requested);

            Assert.Equal(loaded, manager.Strings.Working);
        }

        [Fact]
        public void DefaultTableHasEveryTextTheAppReads()
        {
            var strings = new Strings(new StringTableFileLoader().LoadDefaultLanguageFile());

            // Reflection reads every string property of a Strings object built from the real
            // default file.
            var texts = typeof(Strings).GetProperties().Where(p => p.PropertyType == typeof(string))
                .Select(p => (p.Name, Text: (string)p.GetValue(strings)));

            // A text fails if it starts with "(", has leading or trailing spaces, or contains a
            // double space.
            Assert.DoesNotContain(texts, t => t.Text.StartsWith("(") || t.Text.Trim() != t.Text || t.Text.Contains("  "));
        }

        private class FakeLoader : IStringTableFileLoader
        {
            private readonly string[] _cultures;

            public FakeLoader(string[] cultures) => _cultures = cultures;

            private static XDocument Table(string text)
                => new XDocument(new XElement("resources", new XElement("string", new XAttribute("name", "Working"), text)));

            public XDocument LoadDefaultLanguageFile() => Table("default");

            public XDocument LoadLanguageFile(CultureInfo culture) => Table(culture.Name);

            public bool LanguageFileExists(CultureInfo culture) => _cultures.Contains(culture.Name);
        }
    }
}
