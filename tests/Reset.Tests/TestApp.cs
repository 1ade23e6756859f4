/*
 * Test helpers that set up the app's static services, data and string tables over in-memory
 * persisters, plus a navigator stub that records what tests ask it to show.
 */
using System.Collections.Generic;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    /// <summary>Tests that set the app's static singletons run one at a time in this collection.</summary>
    [Xunit.CollectionDefinition(Name)]
    public class AppSingletons
    {
        public const string Name = "App singletons";
    }

    internal static class TestApp
    {
        /// <summary>Initializes services, data and strings the way the app does, with in-memory persisters.</summary>
        public static InMemorySessionPersister Init(ResetSession saved = null, ApplicationSettings settings = null, ISessionPersister sessions = null)
        {
            var memorySessions = new InMemorySessionPersister();
            memorySessions.Save(saved);
            var settingsPersister = new InMemoryApplicationSettingsPersister();
            settingsPersister.Save(settings);
            // Services must be initialized first, because the next line reads
            // MobileApplicationServices.Instance; when a caller supplies its own sessions
            // persister, the returned in-memory one is not the one the services use.
            MobileApplicationServices.Initialize(sessions ?? memorySessions, null, new SprServerLocator(null), settingsPersister);
            MobileApplicationData.Initialize(MobileApplicationServices.Instance);
            StringResourceManager.Initialize(new StringTableFileLoader());
            return memorySessions;
        }
    }

    internal class RecordingNavigator : INavigator
    {
        public readonly List<string> Shown = new List<string>();
        public int NativeClears;

        /// <summary>
        /// Each entry is the view type's string form, with " back" appended when moving back.
        /// </summary>
        public void DisplayPage(ViewType viewType, bool movingBack) => Shown.Add(viewType + (movingBack ? " back" : ""));

        /// <summary>
        /// Only counts calls; Shown is left unchanged.
        /// </summary>
        public void ClearBackStack() => NativeClears++;
    }
}
