/*
 * Checks how the shared data singleton filters what it loads at start-up. Saved sessions and
 * settings survive only when their Version is current. A session that holds a reset package must
 * also be recent. A failing session load yields a fresh session. Each test saves objects through
 * TestApp.Init and compares the loaded instance by reference, so "kept" means the very object that
 * was saved came back.
 */
using System;
using System.IO;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    [Collection(AppSingletons.Name)]
    public class MobileApplicationDataTests
    {
        [Theory]
        [InlineData(false, null, true)] // no package: never expires, even with no time stamp
        [InlineData(true, null, false)]
        [InlineData(false, 5, true)]
        [InlineData(false, 25, false)] // package older than 20 minutes
        public void LoadKeepsOnlyCurrentAndRecentSessions(bool outdated, int? minutesAgo, bool kept)
        {
            var saved = new ResetSession();
            saved.Version -= outdated ? 1 : 0;
            if (minutesAgo.HasValue)
            {
                saved.PasswordResetPackage = new PasswordResetPackage { SessionId = "s1" };
                saved.LastSessionTimeStamp = DateTime.Now.AddMinutes(-minutesAgo.Value);
            }

            // The session is the first argument to TestApp.Init; settings are passed by name in
            // the next test.
            TestApp.Init(saved);

            var loaded = MobileApplicationData.Instance.ResetSession;
            Assert.Equal(kept, ReferenceEquals(saved, loaded));
            Assert.True(loaded.IsLatestVersion);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void LoadDropsOutdatedSettings(bool outdated, bool kept)
        {
            var saved = new ApplicationSettings { EmailOrUrl = "user@example.com" };
            saved.Version -= outdated ? 1 : 0;

            TestApp.Init(settings: saved);

            Assert.Equal(kept, ReferenceEquals(saved, MobileApplicationData.Instance.ApplicationSettings));
            Assert.True(MobileApplicationData.Instance.ApplicationSettings.IsLatestVersion);
        }

        [Fact]
        public void UnreadableSessionGivesACleanOne()
        {
            TestApp.Init(sessions: new BrokenPersister());

            Assert.Null(MobileApplicationData.Instance.ResetSession.PasswordResetPackage);
        }

        /// <summary>
        /// Load always throws, which drives the unreadable-session path; Save and Delete do
        /// nothing.
        /// </summary>
        private class BrokenPersister : ISessionPersister
        {
            public ResetSession Load() => throw new IOException("corrupt");
            public void Save(ResetSession data) { }
            public void Delete() { }
        }
    }
}
