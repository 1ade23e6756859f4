/*
 * Drives the app end to end through DeviceRun, which takes text commands such as click, type,
 * back, home, menu, check and tap. Each command run returns the screen as text, whose first line
 * names the page and its title. Each test starts its own ResetServerFixture, whose text messages
 * the tests read to get verification codes, and a fresh device. A second DeviceRun on the first
 * one's Home directory is a new start of the app with what it saved. The helpers walk the shared
 * steps: address entry up to login, login, the code page, answers to questions, and alice's whole
 * way to the password page.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    /// <summary>
    /// The app's jobs, each run from the app's start on the device against the reset server
    /// stand-in, with settings and session starting clean.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The default is an e-mail address that configures the app for this server, as
        /// ConfigureByEmail also shows; passing server.BaseUrl configures by address instead. The
        /// assert makes a failed configuration stop the test here.
        /// </summary>
        private static DeviceRun StartAtLogin(ResetServerFixture server, string emailOrUrl = "alice@example.com")
        {
            var device = new DeviceRun(server);
            device.Do("click launchButton", "type userEmailAddress " + emailOrUrl, "click applyButton");
            Assert.StartsWith("== LoginActivity", device.Screen);
            return device;
        }

        private static string LogIn(DeviceRun device, string user)
        {
            // Returns the screen after login, so callers can check which page the user's package
            // led to.
            return device.Do("type userNameTextBox " + user, "click loginButton");
        }

        /// <summary>The code of the last text message the server sent: its text after "SMS to number: ".</summary>
        private static string LastCode(ResetServerFixture server)
        {
            // Taking the last message passes over codes sent earlier to the same server, as when
            // AliceAtPasswordPage runs twice in ResetWithRules.
            return server.ReadTextMessages().Last().Split(": ").Last();
        }

        private static void EnterCode(DeviceRun device, ResetServerFixture server)
        {
            device.Do("click VerificationCodeActivitySendCodeButton");
            device.Do("type VerificationCodeActivityTokenField " + LastCode(server), "click VerificationCodeActivityValidateCodeButton");
        }

        private static string Answer(DeviceRun device, params string[] answers)
        {
            // Each answer becomes two commands, typing it in quotes and pressing go, so three
            // answers run six commands and the returned screen is the one after the last go. The
            // quotes keep an answer with a space, such as Elm Street, as one value.
            return device.Do(answers.SelectMany(a => new[] { "type answerTextBox \"" + a + "\"", "click goButton" }).ToArray());
        }

        /// <summary>alice: verification code, then both questions, to the password page.</summary>
        private static DeviceRun AliceAtPasswordPage(ResetServerFixture server)
        {
            // Rex and springfield answer alice's two questions in order; the assert makes a wrong
            // step fail here rather than later in the caller.
            var device = StartAtLogin(server);
            LogIn(device, "alice");
            EnterCode(device, server);
            Answer(device, "Rex", "springfield");
            Assert.StartsWith("== ResetWithRulesActivity", device.Screen);
            return device;
        }

        [Fact]
        public void StartShowsTheIntroductionAndAFirstRunIsConfiguredByServerAddressUpToLogin()
        {
            using var server = new ResetServerFixture();
            using var device = new DeviceRun(server);
            Assert.StartsWith("== IntroductionActivity \"Welcome\"", device.Screen);
            Assert.Contains("This app lets you reset your password", device.View("introductionText"));
            Assert.Contains("\"3.1.0", device.View("versionNumberTextView"));

            // A fresh Home has no settings, so the app opens on the introduction; launch leads to
            // configuration, and a server address typed there leads on to login.
            Assert.StartsWith("== InitialConfigurationActivity", device.Do("click launchButton"));
            Assert.StartsWith("== LoginActivity", device.Do("type userEmailAddress " + server.BaseUrl, "click applyButton"));
        }

        [Fact]
        public void ConfigureByServerAddress()
        {
            using var server = new ResetServerFixture();
            using var device = new DeviceRun(server);
            device.Do("click launchButton");
            Assert.Contains("[button disabled]", device.View("applyButton"));

            // An address where nothing answers keeps the app on the configuration page, with an
            // error naming the host and port it tried.
            device.Do("type userEmailAddress http://127.0.0.1:9", "click applyButton");
            Assert.StartsWith("== InitialConfigurationActivity", device.Screen);
            Assert.Contains("The server 127.0.0.1:9 does not answer.", device.View("errorTextView"));

            device.Do("type userEmailAddress " + server.BaseUrl, "click applyButton");
            Assert.StartsWith("== LoginActivity", device.Screen);
            // The device is disposed before a second run opens its Home, so the saved settings are
            // read by a new start.
            device.Dispose();

            // The address was saved: the next start goes from the introduction straight to login.
            using var again = new DeviceRun(server, device.Home);
            Assert.StartsWith("== LoginActivity", again.Do("click launchButton"));
        }

        [Fact]
        public void ConfigureByEmail()
        {
            using var server = new ResetServerFixture();
            using var device = new DeviceRun(server);
            // A domain with no server and text that is neither an e-mail nor an address both keep
            // the app on the configuration page, each with its own error.
            device.Do("click launchButton", "type userEmailAddress someone@unknown.example.net", "click applyButton");
            Assert.Contains("No password reset server was found for unknown.example.net.", device.View("errorTextView"));

            device.Do("type userEmailAddress not-an-address", "click applyButton");
            Assert.Contains("'not-an-address' is not a valid email address or server address.", device.View("errorTextView"));

            device.Do("type userEmailAddress someone@example.org", "click applyButton");
            Assert.Contains("browser: https://reset.example.org/", device.Screen);

            Assert.StartsWith("== LoginActivity", device.Do("type userEmailAddress alice@example.com", "click applyButton"));
        }

        [Theory]
        [InlineData("nobody", "The user name was not found.")]
        [InlineData("erin", "Your account is disabled.")]
        [InlineData("frank", "You have not enrolled for password reset.")]
        [InlineData("grace", "does not have a mobile phone number")]
        public void LogInAnswersTheUsersState(string user, string message)
        {
            // Each of these users is refused at login: the page stays LoginActivity and
            // errorTextView holds a message for that user's state, of which only a part is checked
            // for grace.
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, user);
            Assert.StartsWith("== LoginActivity", device.Screen);
            Assert.Contains(message, device.View("errorTextView"));
        }

        [Fact]
        public void LogInLeadsOnAsThePackageSays()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            // The login button stays disabled until a user name is typed. alice's package asks for
            // a verification code first, while bob, after back to login, goes straight to the
            // first of his three questions.
            Assert.Contains("[button disabled]", device.View("loginButton"));
            Assert.StartsWith("== VerificationCodeActivity", LogIn(device, "alice"));

            device.Do("back");
            Assert.StartsWith("== QuestionsActivity \"Question 1 Of 3\"", LogIn(device, "bob"));
            Assert.Contains("What was your first car?", device.View("currentQuestion"));
        }

        [Theory]
        [InlineData("spr@a", "InitialConfigurationActivity")]
        [InlineData("spr@s", "LoginActivity")]
        [InlineData("spr@b", "InitialConfigurationActivity")]
        public void DebugNamesClearSettingsOrSessionAndGoBackToTheIntroduction(string name, string nextPage)
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            // These debug names lead straight back to the introduction, and launch then shows
            // whether the server setting survived: spr@a and spr@b reach configuration, while
            // spr@s reaches login.
            Assert.StartsWith("== IntroductionActivity", LogIn(device, name));
            Assert.StartsWith("== " + nextPage, device.Do("click launchButton"));
        }

        [Fact]
        public void VerificationCode()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "alice");
            device.Do("click VerificationCodeActivitySendCodeButton");
            // Exactly one text message may have been sent, to alice's number. A wrong code keeps
            // the page with its error, while the code after ": " moves on to the first of two
            // questions.
            var message = server.ReadTextMessages().Single();
            Assert.StartsWith("SMS to +15550100001: ", message);

            device.Do("type VerificationCodeActivityTokenField 000000x", "click VerificationCodeActivityValidateCodeButton");
            Assert.Contains("The verification code is wrong.", device.View("VerificationCodeActivityErrorText"));

            device.Do("type VerificationCodeActivityTokenField " + message.Split(": ").Last(), "click VerificationCodeActivityValidateCodeButton");
            Assert.StartsWith("== QuestionsActivity \"Question 1 Of 2\"", device.Screen);
        }

        [Fact]
        public void VerificationCodeLeadsAUserWithoutQuestionsToThePasswordPage()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "carol");
            device.Do("click VerificationCodeActivitySendCodeButton");
            var text = server.ReadTextMessages().Single();
            // The code as it stands at the end of a sentence: the reset sends the code alone.
            device.Do("type VerificationCodeActivityTokenField \"" + text.Substring(text.IndexOf(": ") + 2) + ".\"", "click VerificationCodeActivityValidateCodeButton");
            // carol has no questions, so a valid code leads directly to the passphrase page, and
            // the same phrase in both fields completes the reset.
            Assert.StartsWith("== ResetWithPassphraseActivity", device.Screen);
            device.Do("type ResetWithPassphraseActivityPasswordField \"green fields under the sky\"", "type ResetWithPassphraseActivityConfirmPasswordField \"green fields under the sky\"");
            Assert.StartsWith("== ResetCompletedActivity", device.Do("click ResetWithPassphraseActivityResetButton"));
        }

        [Fact]
        public void SecretQuestions()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "alice");
            EnterCode(device, server);
            device.Do("type answerTextBox Rex");
            // The answer field is a password field while showAnswerCheckbox is unchecked; checking
            // it shows the typed "Rex" on the field's own line of the screen.
            Assert.Contains("[edit password", device.View("answerTextBox"));
            Assert.Contains("\"Rex\"", device.Do("check showAnswerCheckbox").Split('\n').First(l => l.StartsWith("answerTextBox")));

            Assert.StartsWith("== QuestionsActivity \"Question 2 Of 2\"", device.Do("click goButton"));
            Assert.Contains("In which city were you born?", device.View("currentQuestion"));
            // After the right first answer, the counts fit a threshold of three: one wrong answer
            // leaves 2, two leave 1, and the third locks alice out.
            Assert.Contains("Wrong answer. You have 2 attempts left.", Answer(device, "Paris"));
            Assert.Contains("Wrong answer. You have 1 attempt left.", Answer(device, "Rome"));
            Assert.Contains("You are locked out of password reset", Answer(device, "Oslo"));
        }

        [Fact]
        public void ResetOrUnlock()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "bob");
            // Three right answers bring bob to the choice page. Reset only opens the rules page,
            // and back returns to the choice so that unlock only can be tried in the same run.
            Assert.StartsWith("== ResetOrUnlockActivity", Answer(device, "Beetle", "Green", "Elm Street"));

            Assert.StartsWith("== ResetWithRulesActivity", device.Do("click ResetUnlockActivityResetOnlyButton"));
            device.Do("back");
            Assert.StartsWith("== UnlockCompletedActivity", device.Do("click ResetUnlockActivityUnlockOnlyButton"));
        }

        [Fact]
        public void PassphraseOrRules()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "dave");
            // dave answers one question and then chooses between passphrase and rules; back from
            // the passphrase page returns to that choice.
            Assert.StartsWith("== PassphraseOrRulesActivity", Answer(device, "Smith"));
            Assert.StartsWith("== ResetWithPassphraseActivity", device.Do("click passphraseButton"));
            device.Do("back");
            Assert.StartsWith("== ResetWithRulesActivity", device.Do("click ruleButton"));
        }

        [Fact]
        public void ResetWithRules()
        {
            using var server = new ResetServerFixture();
            using var device = AliceAtPasswordPage(server);
            Assert.Contains("3 of 4 of these rules must be met:", device.View("PasswordRuleHeaderRequireOnePassword"));
            Assert.Contains("[image Rule_Failed]; PasswordRuleTextCaption: [text] \"At least 8 characters\"", device.Screen);

            // The empty field fails the length rule at first. Winter2025 has ten characters, so
            // the length rule turns OK, while the special-character rule shows as disabled rather
            // than failed.
            device.Do("type ResetWithRulesActivityPasswordField Winter2025");
            Assert.Contains("[image Rule_OK]; PasswordRuleTextCaption: [text] \"At least 8 characters\"", device.Screen);
            Assert.Contains("[image Rule_Disabled]; PasswordRuleTextCaption: [text] \"A special character\"", device.Screen);

            // "Lee" is a word of alice's hyphenated surname, Anderson-Lee.
            device.Do("type ResetWithRulesActivityPasswordField Lee#Ocean2025");
            Assert.Contains("[image Rule_Failed]; PasswordRuleTextCaption: [text] \"Not your name\"", device.Screen);

            device.Do("type ResetWithRulesActivityPasswordField Winter2025!");
            Assert.Contains("[button disabled]", device.View("ResetWithRulesActivityResetButton"));
            // The reset button is enabled only once the confirm field is filled. The server
            // refuses Winter2025!, and only then do the history rules show their states: the
            // counted-up rule failed and the last-three rule OK.
            device.Do("type ResetWithRulesActivityConfirmPasswordField Winter2025!", "click ResetWithRulesActivityResetButton");
            Assert.Contains("The new password does not meet all the password rules.", device.View("ResetWithRulesActivityErrorText"));
            Assert.Contains("[image Rule_Failed]; PasswordRuleTextCaption: [text] \"Not your current password counted up\"", device.Screen);
            Assert.Contains("[image Rule_OK]; PasswordRuleTextCaption: [text] \"Not one of your last 3 passwords\"", device.Screen);

            device.Do("type ResetWithRulesActivityPasswordField Bright#Ocean77", "type ResetWithRulesActivityConfirmPasswordField Bright#Ocean77");
            Assert.StartsWith("== ResetCompletedActivity", device.Do("click ResetWithRulesActivityResetButton"));
            device.Dispose();

            // The server holds the new password: it is now in the history that a next reset checks.
            using var again = AliceAtPasswordPage(server);
            again.Do("type ResetWithRulesActivityPasswordField Bright#Ocean77", "type ResetWithRulesActivityConfirmPasswordField Bright#Ocean77", "click ResetWithRulesActivityResetButton");
            Assert.Contains("[image Rule_Failed]; PasswordRuleTextCaption: [text] \"Not one of your last 3 passwords\"", again.Screen);

            // A reset that does not reach the server can be tried again without editing the password.
            again.Do("type ResetWithRulesActivityPasswordField Quiet#River58", "type ResetWithRulesActivityConfirmPasswordField Quiet#River58");
            // Disposing the fixture stops the server, so the click below cannot reach it; the
            // error text must then hold something and the reset button must stay enabled.
            server.Dispose();
            again.Do("click ResetWithRulesActivityResetButton");
            Assert.NotEqual("ResetWithRulesActivityErrorText: [text] \"\"", again.View("ResetWithRulesActivityErrorText"));
            Assert.Contains("[button enabled]", again.View("ResetWithRulesActivityResetButton"));
        }

        [Fact]
        public void ResetWithPassphrase()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "carol");
            EnterCode(device, server);
            var before = device.Screen;
            device.Do("type ResetWithPassphraseActivityPasswordField \"green fields under the sky\"");
            // Only the PasswordRulesGrid lines are compared before and after typing, so the grid
            // must change with the password whatever the other lines do.
            Assert.NotEqual(before.Split('\n').Where(l => l.StartsWith("PasswordRulesGrid[")), device.Screen.Split('\n').Where(l => l.StartsWith("PasswordRulesGrid[")));
            // Tapping cell 0 shows that rule's text, here the 15-character minimum, as a toast;
            // Help opens an overlay whose policy information is gone once it is dismissed.
            Assert.Contains("toast: At least 15 characters", device.Do("tap PasswordRulesGrid 0"));
            Assert.Contains("Your new password must follow the rules", device.Do("menu Help"));
            Assert.DoesNotContain("ResetWithPassphraseActivityPolicyInformation", device.Do("click ResetWithPassphraseActivityHelpScreenDismissButton"));

            device.Do("type ResetWithPassphraseActivityConfirmPasswordField \"green fields under the sky\"");
            Assert.StartsWith("== ResetCompletedActivity", device.Do("click ResetWithPassphraseActivityResetButton"));
        }

        [Fact]
        public void CompletedPagesReturnToTheStartAndAFinishedResetIsNotResumed()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "bob");
            Answer(device, "Beetle", "Green", "Elm Street");
            device.Do("click ResetUnlockActivityUnlockOnlyButton");
            // Back from the unlock-completed page returns to the introduction, not to bob's
            // questions.
            Assert.StartsWith("== IntroductionActivity", device.Do("back"));
            device.Dispose();

            // A new start on the same Home opens the introduction rather than the finished reset,
            // and launch skips configuration because the server address was saved.
            using var again = new DeviceRun(server, device.Home);
            Assert.StartsWith("== IntroductionActivity", again.Screen);
            Assert.StartsWith("== LoginActivity", again.Do("click launchButton"));
            LogIn(again, "bob");
            Answer(again, "Beetle", "Green", "Elm Street");
            Assert.StartsWith("== ResetWithRulesActivity", again.Screen);
            // bob's package accepts the six-character Tulip9, and home from the completed page
            // leads back to the introduction.
            again.Do("type ResetWithRulesActivityPasswordField Tulip9", "type ResetWithRulesActivityConfirmPasswordField Tulip9", "click ResetWithRulesActivityResetButton");
            Assert.StartsWith("== ResetCompletedActivity", again.Screen);
            Assert.StartsWith("== IntroductionActivity", again.Do("home"));
        }

        [Fact]
        public void Settings()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            Assert.StartsWith("== SettingsActivity", device.Do("menu Settings"));
            Assert.Contains("Caltafen Password Reset", device.View("SettingsActivityAppName"));
            Assert.Contains("Version 3.1.0", device.View("SettingsActivityAppVersion"));
            // The settings page shows the address that configured the app. A domain with no server
            // keeps it on settings with an error, and back still returns to login; applying
            // server.BaseUrl also leads to login.
            Assert.Contains("alice@example.com", device.View("SettingsActivityUserEmailTextField"));
            Assert.Contains("browser: http://www.dalnovik.com/", device.Do("click SettingsActivityCompanyWebsite"));

            device.Do("type SettingsActivityUserEmailTextField someone@unknown.example.net", "click SettingsActivityApplyButton");
            Assert.Contains("No password reset server was found for unknown.example.net.", device.View("SettingsActivityErrorText"));
            Assert.StartsWith("== LoginActivity", device.Do("back"));

            device.Do("menu Settings", "type SettingsActivityUserEmailTextField " + server.BaseUrl);
            Assert.StartsWith("== LoginActivity", device.Do("click SettingsActivityApplyButton"));
        }

        [Fact]
        public void LogScreen()
        {
            using var server = new ResetServerFixture();
            using var device = new DeviceRun(server);
            device.Do("click launchButton");
            Assert.StartsWith("== LogActivity", device.Do("menu LogScreen"));
            // The log page opens from the configuration page's menu and already holds the start-up
            // entry; copying puts the log, with that entry, on a "clipboard: " line of the screen.
            Assert.Contains("PasswordResetAndroidSingleton.Init", device.View("LogActivityLogTextField"));
            Assert.Contains("PasswordResetAndroidSingleton.Init", device.Do("click LogActivityCopyLogButton").Split('\n').Single(l => l.StartsWith("clipboard: ")));
            Assert.StartsWith("== InitialConfigurationActivity", device.Do("back"));
        }

        [Fact]
        public void ResumeReopensTheSavedPage()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "bob");
            Answer(device, "Beetle");
            // Disposing after the first of bob's three answers leaves a saved session; the next
            // start reopens question 2 of 3, and the two remaining answers reach the choice page.
            device.Dispose();

            using var again = new DeviceRun(server, device.Home);
            Assert.StartsWith("== QuestionsActivity \"Question 2 Of 3\"", again.Screen);
            Assert.StartsWith("== ResetOrUnlockActivity", Answer(again, "Green", "Elm Street"));
        }

        [Fact]
        public void BackAndHomeMoveThroughTheAppsHistory()
        {
            using var server = new ResetServerFixture();
            using var device = StartAtLogin(server);
            LogIn(device, "bob");
            Answer(device, "Beetle");
            // Back steps through the history one page at a time, from question 2 to question 1 to
            // login. After logging in again, home jumps to the introduction, and back from there
            // ends the app; the screen is passed as the failure message.
            Assert.StartsWith("== QuestionsActivity \"Question 1 Of 3\"", device.Do("back"));
            Assert.StartsWith("== LoginActivity", device.Do("back"));
            LogIn(device, "bob");
            Assert.StartsWith("== IntroductionActivity", device.Do("home"));
            device.Do("back");
            Assert.True(device.HasEnded, device.Screen);
        }
    }
}
