/*
 * Turns a language XML document into a case-insensitive name-to-text map and exposes each UI text
 * as a property that looks its key up on every read. The constructor reads only the root's direct
 * string children, keyed by their name attribute, and the map is fixed once built, so a different
 * language means a new instance. Missing keys never fail outside a debugger but come back as the
 * key in parentheses, while a few texts at the end are fixed literals that bypass the file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Caltafen.uReset.Mobile.Reset
{
    public class Strings
    {
        private readonly Dictionary<string, string> _values;

        public Strings(XDocument doc)
        {
            XElement root = doc.Root;
            // A document with no root, or whose root has no direct string children, is rejected
            // with XmlException before any map is built.
            if (root == null)
            {
                throw new XmlException("The string document does not have a root");
            }
            if (!root.Elements("string").Any())
            {
                throw new XmlException("The string document does not contain any 'string' elements");
            }

            // Elements with no name attribute or an empty name are skipped, so a file whose string
            // elements all lack names still passes the check above and yields an empty map. The
            // value is the element's text, including text of nested elements. Keys compare
            // ignoring case, so entries named Working and working count as duplicates and
            // ToDictionary throws ArgumentException.
            _values = root.Elements("string")
                          .Select(e => new { e, nameAttribute = e.Attribute("name") })
                          .Where(a => a.nameAttribute != null && !string.IsNullOrEmpty(a.nameAttribute.Value))
                          .Select(a => new KeyValuePair<string, string>(a.nameAttribute.Value, a.e.Value))
                          .ToDictionary(kv => kv.Key, kv => kv.Value, System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Lists the names as spelled in the file, as a live view of the map's keys.
        /// </summary>
        public IEnumerable<string> PropertyNames => _values.Keys;
        /// <summary>
        /// Each property below passes a literal key to GetValue. Most keys equal the property name,
        /// but the file must use the keys exactly as written, including SettingsShowCharacacters.
        /// </summary>
        public string ResetPolicyInformation => GetValue("ResetPolicyInformation");
        public string UserEmailAddressCaption => GetValue("UserEmailAddressCaption");
        public string UserNameCaption => GetValue("UserNameCaption");
        public string ApplicationBarCancelButton => GetValue("ApplicationBarCancelButton");
        public string ApplicationBarDoneButton => GetValue("ApplicationBarDoneButton");
        public string ApplicationBarSettingsButton => GetValue("ApplicationBarSettingsButton");
        public string ApplicationBarHomeButton => GetValue("ApplicationBarHomeButton");
        public string ErrorGenerateMobileVerificationCodeFailed => GetValue("ErrorGenerateMobileVerificationCodeFailed");
        public string ServerReturnedUnknownResetPolicyState => GetValue("ServerReturnedUnknownResetPolicyState");
        public string ErrorTimeOutException => GetValue("ErrorTimeOutException");
        public string IntroductionHeader => GetValue("IntroductionHeader");
        public string IntroductionText => GetValue("IntroductionText");
        public string InvalidEmailAddress => GetValue("InvalidEmailAddress");
        public string QuestionsHeader => GetValue("QuestionsHeader");
        public string CompletedHeader => GetValue("CompletedHeader");
        public string ResetCompletedText => GetValue("ResetCompletedText");
        public string ResetCompositeRuleHeader => GetValue("ResetCompositeRuleHeader");
        public string ResetHeader => GetValue("ResetHeader");
        public string ResetNotfulfilledRules => GetValue("ResetNotfulfilledRules");
        public string ResetPasswordAgainTextBox => GetValue("ResetPasswordAgainTextBox");
        public string ResetPasswordNotSameWarning => GetValue("ResetPasswordNotSameWarning");
        public string ResetPasswordTextBox => GetValue("ResetPasswordTextBox");
        public string ResetRuleHeader => GetValue("ResetRuleHeader");
        public string ResetRuleHeaderNoHelp => GetValue("ResetRuleHeaderNoHelp");
        /// <summary>
        /// The key differs from the property name in case only; lookups ignore case, so a file
        /// entry named SendOtpHeader or SendOTPHeader matches.
        /// </summary>
        public string SendOtpHeader => GetValue("SendOTPHeader");
        public string SendOtpSendButton => GetValue("SendOtpSendButton");
        public string SendOtpSubHeader => GetValue("SendOtpSubHeader");
        public string VerificationCodeInstructionText => GetValue("VerificationCodeInstructionText");
        public string SendOtpValidateText => GetValue("SendOtpValidateText");
        public string ServerErrorAllQuestionsNotAnswered => GetValue("ServerErrorAllQuestionsNotAnswered");
        public string ServerErrorDefault => GetValue("ServerErrorDefault");
        public string ServerErrorEnrollmentMissing => GetValue("ServerErrorEnrollmentMissing");
        public string ServerErrorMobileNumberMissing => GetValue("ServerErrorMobileNumberMissing");
        public string UnknownPasswordResetExceptionFromServer => GetValue("UnknownPasswordResetExceptionFromServer");
        public string ServerErrorUnknown => GetValue("ServerErrorUnknown");
        public string ServerErrorUnknownUser => GetValue("ServerErrorUnknownUser");
        public string ServerErrorUserLockedOut => GetValue("ServerErrorUserLockedOut");
        public string ServerErrorUsernameMissing => GetValue("ServerErrorUsernameMissing");
        public string ServerErrorWrongAnswerToQuestion => GetValue("ServerErrorWrongAnswerToQuestion");
        public string ServerErrorWrongAnswerToQuestionSingular => GetValue("ServerErrorWrongAnswerToQuestionSingular");
        public string ServerErrorWrongMobileVerificationCode => GetValue("ServerErrorWrongMobileVerificationCode");
        public string ServerException => GetValue("ServerException");
        public string SettingsHeader => GetValue("SettingsHeader");
        public string SettingsNoServerNameText => GetValue("SettingsNoServerNameText");
        public string SettingsServerName => GetValue("SettingsServerName");
        public string SettingsShowCharacacters => GetValue("SettingsShowCharacacters");
        public string SettingsVersionText => GetValue("SettingsVersionText");
        public string StartHeader => GetValue("StartHeader");
        public string UnlockAndResetButton => GetValue("UnlockAndResetButton");
        public string UnlockCompletedText => GetValue("UnlockCompletedText");
        public string UnlockHeader => GetValue("UnlockHeader");
        public string UnlockSubHeader => GetValue("UnlockSubHeader");
        public string UnlockUnlockOnlyButton => GetValue("UnlockUnlockOnlyButton");
        public string StateErrorNoGpo => GetValue("StateErrorNoGpo");
        public string StateErrorInvalidEnrollment => GetValue("StateErrorInvalidEnrollment");
        public string StateErrorNoEnrollment => GetValue("StateErrorNoEnrollment");
        public string NoPingResponse => GetValue("NoPingResponse");
        public string ServiceRecordLookupDnsTimeout => GetValue("ServiceRecordLookupDnsTimeout");
        public string ServiceRecordLookupDnsFailure => GetValue("ServiceRecordLookupDnsFailure");
        public string ServiceRecordLookupException => GetValue("ServiceRecordLookupException");
        public string Working => GetValue("Working");
        /// <summary>
        /// This property reads the key HeaderConfiguration, not its own name, so the file entry
        /// must carry that name.
        /// </summary>
        public string InitialConfigurationHeader => GetValue("HeaderConfiguration");
        public string ApplicationBarHelpButton => GetValue("ApplicationBarHelpButton");
        public string StateAccountDisabled => GetValue("StateAccountDisabled");
        public string NoInternetConnectionButton => GetValue("NoInternetConnectionButton");
        public string NoInternetConnectionHeader => GetValue("NoInternetConnectionHeader");
        public string NoInternetConnectionInformationText => GetValue("NoInternetConnectionInformationText");
        public string CouldNotDetermineInternetConnectivity => GetValue("CouldNotDetermineInternetConnectivity");
        public string ErrorIncompatibleWithServer => GetValue("ErrorIncompatibleWithServer");
        public string LockedOutFromAdAndNotAllowedToUnlock => GetValue("LockedOutFromAdAndNotAllowedToUnlock");
        public string UserIsNotAllowedToChangePassword => GetValue("UserIsNotAllowedToChangePassword");
        public string SelectRulesHeader => GetValue("SelectRulesHeader");
        public string SelectRulesExplanation => GetValue("SelectRulesExplanation");
        public string PassphraseButton => GetValue("PassphraseButton");
        public string PasswordRulesButton => GetValue("PasswordRulesButton");
        public string BankIdNotInstalled => GetValue("BankIdNotInstalled");
        public string LogScreenHeader => GetValue("LogScreenHeader");
        public string CopyLogTextButton => GetValue("CopyLogTextButton");

        /// <summary>
        /// These four values are fixed literals, the same for every language and absent from
        /// PropertyNames.
        /// </summary>
        public string Copyright => "© Caltafen Software";
        public string ApplicationName => "Caltafen Password Reset";
        public string WebAddress => "dalnovik.com";
        public string WebAddressUrl => "http://www.dalnovik.com/";

        /// <summary>
        /// A missing key throws when a debugger is attached, so gaps in a language file show up
        /// during development; otherwise the key comes back in parentheses, for example "(Working)"
        /// for a missing Working entry. A key that is present with empty text returns an empty
        /// string.
        /// </summary>
        private string GetValue(string name)
        {
            if (!_values.TryGetValue(name, out var value))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    throw new System.Exception("The string " + name + " does not exists in the resource xml");
                }
                return "(" + name + ")";
            }
            return value;
        }
    }
}
