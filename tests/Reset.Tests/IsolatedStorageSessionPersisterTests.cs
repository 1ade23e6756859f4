/*
 * Saves a full ResetSession through IsolatedStorageSessionPersister, loads it back, compares it
 * field by field, then deletes it. The store is sent to a temporary XDG_DATA_HOME for the test and
 * restored afterwards, which changes state for the whole process. xUnit does not run tests of one
 * collection in parallel, so the collection attribute keeps the others in that collection clear of
 * the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    [Collection(AppSingletons.Name)]
    public class IsolatedStorageSessionPersisterTests
    {
        [Fact]
        public void SessionRoundTripsThroughIsolatedStorage()
        {
            // Isolated storage lives under XDG_DATA_HOME on Linux; a temporary one keeps real data untouched.
            var dataHome = Directory.CreateTempSubdirectory("reset-tests").FullName;
            var oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            var persister = new IsolatedStorageSessionPersister();
            try
            {
                var policy = new EffectivePasswordPolicy();
                policy.SetRule(new MinimumLengthRule("length", 8));
                policy.SetRule(PasswordRuleControllerTests.ThreeOfFour());
                // The answers include an empty string and the back stack holds two frames, so the
                // round trip must keep empty entries and stack order; NewPassword is set so the
                // test can show it comes back null.
                var session = new ResetSession
                {
                    PasswordResetPackage = new PasswordResetPackage { SessionId = "s1", LockoutThreshold = 5 },
                    EffectivePasswordPolicy = policy,
                    Answers = new List<string> { "blue", "" },
                    Server = new SprServer("reset.example.com", 443),
                    CurrentView = ViewType.Questions,
                    CurrentSubViewIndex = 1,
                    LastSessionTimeStamp = DateTime.Now,
                    NewPassword = "secret",
                };
                session.BackStack.Push(new StackFrame(ViewType.Introduction, 0));
                session.BackStack.Push(new StackFrame(ViewType.Login, 0));

                persister.Save(session);
                Assert.NotEmpty(Directory.EnumerateFiles(dataHome, "*SessionData.xml", SearchOption.AllDirectories));
                var loaded = persister.Load();

                Assert.Equal("s1", loaded.SessionId);
                Assert.Equal(5, loaded.PasswordResetPackage.LockoutThreshold);
                Assert.Equal(session.Answers, loaded.Answers);
                // Only address and port were given, yet the loaded server must report the https
                // protocol.
                Assert.Equal(("reset.example.com", 443, "https"), (loaded.Server.Address, loaded.Server.Port, loaded.Server.Protocol));
                Assert.Equal((ViewType.Questions, 1), (loaded.CurrentView, loaded.CurrentSubViewIndex));
                Assert.Equal(session.LastSessionTimeStamp, loaded.LastSessionTimeStamp);
                // A stack enumerates from its top, so Login, pushed last, must still come first
                // after loading.
                Assert.Equal(new[] { ViewType.Login, ViewType.Introduction }, loaded.BackStack.Select(f => f.View));
                Assert.Null(loaded.NewPassword);
                Assert.Equal(8, loaded.EffectivePasswordPolicy.MinLength);
                // The four child rules come from the three-of-four rule added above, so the
                // composite rule must come back with all its children.
                Assert.Equal(4, loaded.EffectivePasswordPolicy.CompositeRule.ChildRules.Count());

                persister.Delete();
                // After Delete, Load must give null rather than an empty session.
                Assert.Null(persister.Load());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
                Directory.Delete(dataHome, true);
            }
        }
    }
}
