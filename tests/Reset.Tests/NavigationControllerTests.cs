/*
 * Drives NavigationController through a recording navigator and an in-memory session store,
 * checking back navigation and session saving. Each test starts from TestApp.Init and builds a
 * controller over the shared services, data and string singletons. Visit reaches a sequence of
 * pages and then clears the record, so the assertions see only what the action under test showed.
 * Shown entries are view names, with " back" appended for backward moves. BackStack holds the
 * pages below the current one.
 */
using System.Linq;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    [Collection(AppSingletons.Name)]
    public class NavigationControllerTests
    {
        private readonly RecordingNavigator _navigator = new RecordingNavigator();
        private readonly InMemorySessionPersister _sessions;
        private readonly NavigationController _controller;

        public NavigationControllerTests()
        {
            _sessions = TestApp.Init();
            _controller = NewController();
        }

        /// <summary>
        /// Each call installs the new controller as services.NavigationController, replacing the
        /// previous one. The restore test calls it a second time to start again from the saved
        /// state.
        /// </summary>
        private NavigationController NewController()
        {
            var services = MobileApplicationServices.Instance;
            var controller = new NavigationController(_navigator, services, MobileApplicationData.Instance, StringResourceManager.Instance,
                null, null, string.Empty, true, null, null, null);
            services.NavigationController = controller;
            return controller;
        }

        private void Visit(params ViewType[] pages)
        {
            // GoToFirstPage comes first, so every visit begins at Introduction.
            _controller.GoToFirstPage();
            foreach (var page in pages)
            {
                _controller.NavigateTo(page);
            }
            _navigator.Shown.Clear();
        }

        /// <summary>
        /// Example: after Login, ValidationCode and one MoveBack, only "Introduction" is left.
        /// </summary>
        private string History => string.Join(",", _controller.BackStack.Select(f => f.View));

        [Fact]
        public void MoveBackReturnsThroughHistoryAndStopsAtTheStart()
        {
            Visit(ViewType.Login, ViewType.ValidationCode);

            _controller.MoveBack();
            Assert.Equal(ViewType.Login, MobileApplicationData.Instance.ResetSession.CurrentView);
            Assert.Equal("Introduction", History);
            // The first call returns to Introduction. The second is already on the first page and
            // shows nothing, as the two-entry Shown list confirms.
            _controller.MoveBack();
            _controller.MoveBack();

            Assert.Equal(new[] { "Login back", "Introduction back" }, _navigator.Shown);
            Assert.True(_controller.IsOnFirstPage);
        }

        [Theory]
        [InlineData(ViewType.ResetCompleted)]
        [InlineData(ViewType.UnlockCompleted)]
        public void MoveBackFromTheLastPageStartsOver(ViewType lastPage)
        {
            Visit(ViewType.Login, ViewType.ValidationCode, lastPage);

            // From a completion page, MoveBack shows Introduction as a forward page and empties
            // the history instead of stepping back.
            _controller.MoveBack();

            Assert.Equal(new[] { "Introduction" }, _navigator.Shown);
            Assert.Empty(_controller.BackStack);
        }

        [Theory]
        [InlineData(ViewType.Login, "Introduction")]
        [InlineData(ViewType.Introduction, "")]
        public void MoveBackToDropsThePagesAbove(ViewType target, string historyLeft)
        {
            Visit(ViewType.Login, ViewType.ValidationCode, ViewType.Settings);

            _controller.MoveBackTo(target);

            // A jump over several pages shows only the target, once, and clears the native stack
            // exactly once. With Introduction as the target, no history is left.
            Assert.Equal(new[] { target + " back" }, _navigator.Shown);
            Assert.Equal(historyLeft, History);
            Assert.Equal(1, _navigator.NativeClears);
        }

        [Fact]
        public void SessionWithAPackageIsSavedAndRestoresItsHistory()
        {
            Visit(ViewType.Login);
            Assert.Null(_sessions.Load()); // nothing is saved before a reset package exists

            MobileApplicationData.Instance.ResetSession.PasswordResetPackage = new PasswordResetPackage { SessionId = "s1" };
            _controller.NavigateTo(ViewType.ValidationCode);
            // With a package set, the next navigation saves the live session object itself, so the
            // in-memory store returns that same instance.
            Assert.Same(MobileApplicationData.Instance.ResetSession, _sessions.Load());

            var restored = NewController();
            restored.StartNavigation();
            restored.MoveBack();

            // The first controller's forward move and the restored controller's start both show
            // ValidationCode. MoveBack on the restored controller then returns to Login, so the
            // saved history carried over.
            Assert.Equal(new[] { "ValidationCode", "ValidationCode", "Login back" }, _navigator.Shown);
        }
    }
}
