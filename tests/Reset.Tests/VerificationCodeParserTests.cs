/*
 * Checks that MobileVerificationCodeViewModel takes the code after the given prefix from a full
 * message, or a bare typed code, and otherwise falls back to the trimmed input.
 */
using Caltafen.uReset.Mobile.Reset.ViewModel;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    /// <summary>
    /// Shares an xUnit collection so it never runs in parallel with other tests that use the app
    /// singletons.
    /// </summary>
    [Collection(AppSingletons.Name)]
    public class VerificationCodeParserTests
    {
        [Theory]
        [InlineData("", " AB12X ", "AB12X")]
        [InlineData("Code: ", "Your reset code. Code: 98765, valid 10 minutes", "98765")]
        [InlineData("Code: ", " Code: 123 ", "Code: 123")] // too short to match: the input is kept, trimmed
        [InlineData("Code: ", null, "")]
        [InlineData("Code (SMS): ", "Code (SMS): 123456", "123456")] // the prefix is taken literally
        public void CodeIsTakenFromTheTypedCodeOrTheWholeMessage(string prefix, string text, string code)
        {
            TestApp.Init();
            var viewModel = new MobileVerificationCodeViewModel(MobileApplicationServices.Instance, MobileApplicationData.Instance,
                StringResourceManager.Instance, prefix, null);

            Assert.Equal(code, viewModel.ParseCodeFromMobileVerificationTextMessage(text));
        }
    }
}
