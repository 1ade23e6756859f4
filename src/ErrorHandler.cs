/*
 * Turns exceptions from reset service calls into messages for the user. Each public message method
 * first unwraps the exception to its innermost one. GetErrorMessage then sorts it by type:
 * serialization, timeout, network, a typed password reset fault, or a fault carrying
 * ExceptionDetail. Anything else gets a generic server message with the exception text. Most texts
 * come from the injected Strings table, but several are fixed English sentences. The wrong-answer
 * text reads the remaining attempt count from the shared ResetSession.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    using System;
    using System.Globalization;
    using System.Net;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    public class ErrorHandler
    {
        /// <summary>
        /// Read only for WrongAnswerCountLeft, so its value at the moment of formatting decides the
        /// wording.
        /// </summary>
        private readonly ResetSession _resetSession;

        private readonly Strings _strings;

        public ErrorHandler(Strings strings, ResetSession resetSession)
        {
            _strings = strings;
            _resetSession = resetSession;
        }

        public string GetErrorMessage(Exception exception)
        {
            // Null gives an empty string rather than an exception.
            if (exception == null)
            {
                return string.Empty;
            }

            // Only the innermost exception is classified, so a wrapper's own type and message
            // never show.
            var innerMostException = GetInnerMostException(exception);

            // Reported as an incompatible-server error with the exception message added below.
            if (innerMostException is SerializationException)
            {
                return FormatError(_strings.ErrorIncompatibleWithServer, innerMostException);
            }

            // Shows the fixed timeout text without any exception details.
            if (innerMostException is TimeoutException)
            {
                return _strings.ErrorTimeOutException;
            }

            // NOTE: HTTP failed ex and endpoint not found ex are inheriting communication ex.
            if (innerMostException is WebException || innerMostException is EndpointNotFoundException)
            {
                return _strings.ServerException;
            }

            // Typed faults are mapped by their Detail enum value.
            var passwordResetException = innerMostException as FaultException<PasswordResetExceptionType>;
            if (passwordResetException != null)
            {
                return GetPasswordResetErrorMessage(passwordResetException.Detail);
            }

            // These faults name the server-side exception type as a string. Network failures that
            // happened on the server are matched by that name and reported like local ones.
            var detailedFaultException = innerMostException as FaultException<ExceptionDetail>;
            if (detailedFaultException != null)
            {
                var detail = detailedFaultException.Detail;

                if (detail.Type == typeof (WebException).ToString() ||
                    detail.Type == typeof (EndpointNotFoundException).ToString())
                {
                    return _strings.ServerException;
                }

                // Otherwise the server's own exception message becomes the detail text.
                return FormatError(_strings.ServerErrorDefault, detailedFaultException.Detail.Message);
            }

            // Any other exception type falls through to the generic server error with its own
            // message.
            return FormatError(_strings.ServerErrorDefault, innerMostException);
        }

        /// <summary>
        /// domainName fills the template's placeholder, then the innermost exception's message is
        /// added below it.
        /// </summary>
        public string GetServiceRecordLookupErrorMessage(Exception exception, string domainName)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var innerMostException = GetInnerMostException(exception);

            return FormatError(
                string.Format(CultureInfo.CurrentCulture, _strings.ServiceRecordLookupException, domainName),
                innerMostException);
        }

        /// <summary>
        /// Same layout as the lookup message, with serverAddress filling the template.
        /// </summary>
        public string GetNoPingResponseErrorMessage(Exception exception, string serverAddress)
        {
            if (exception == null)
            {
                return string.Empty;
            }
            exception = GetInnerMostException(exception);
            return FormatError(
                string.Format(CultureInfo.CurrentCulture, _strings.NoPingResponse, serverAddress), exception);
        }

        /// <summary>
        /// Tests the given exception itself, not its innermost one, unlike GetErrorMessage.
        /// </summary>
        public bool IsSerializationException(Exception exception)
        {
            return exception is SerializationException;
        }

        /// <summary>
        /// Also tests only the given exception, so a wrong-answer fault wrapped in another
        /// exception gives false.
        /// </summary>
        public bool IsWrongAnswerException(Exception exception)
        {
            var communicationException = exception as FaultException<PasswordResetExceptionType>;
            return communicationException != null && communicationException.Detail == PasswordResetExceptionType.WrongAnswer;
        }

        private string GetPasswordResetErrorMessage(PasswordResetExceptionType exceptionType)
        {
            switch (exceptionType)
            {
                case PasswordResetExceptionType.Unknown:
                    return _strings.ServerErrorUnknown;
                case PasswordResetExceptionType.WrongMobileVerification:
                    return _strings.ServerErrorWrongMobileVerificationCode;
                case PasswordResetExceptionType.MobileVerificationConsumedOrMissing:
                    return "No verification code has been created. Tap the send code button.";
                case PasswordResetExceptionType.WrongAnswer:
                    // Exactly one remaining attempt picks the singular text. Any other count,
                    // including zero, goes into the plural template, for example 3.
                    return _resetSession.WrongAnswerCountLeft == 1
                            ? _strings.ServerErrorWrongAnswerToQuestionSingular
                            : string.Format(_strings.ServerErrorWrongAnswerToQuestion,
                                _resetSession.WrongAnswerCountLeft);
                case PasswordResetExceptionType.QuestionsNotEnabled:
                    return "Invalid call. Secret questions not enabled.";
                case PasswordResetExceptionType.LockedOut:
                    return _strings.ServerErrorUserLockedOut;
                case PasswordResetExceptionType.InvalidQuestionId:
                    return "Invalid question index";
                case PasswordResetExceptionType.MobileNumberMissing:
                    return
                        "Verification code could not be sent. There is no mobile number configured on the user account.";
                case PasswordResetExceptionType.UnknownUser:
                    return _strings.ServerErrorUnknownUser;
                case PasswordResetExceptionType.NoPolicy:
                    return "Invalid call. User has no Password Reset policy";
                case PasswordResetExceptionType.InvalidSession:
                    return "Invalid session. Restart the password reset operation.";
                case PasswordResetExceptionType.NotAllowedToReset:
                    return "User is not allowed to reset password.";
                case PasswordResetExceptionType.InvalidLicense:
                    return "License error. The password reset service is currently unavailable.";
                case PasswordResetExceptionType.PasswordPolicyNotSatisifed:
                    return _strings.ResetNotfulfilledRules;
                case PasswordResetExceptionType.NotAllowedToChangePassword:
                    return _strings.UserIsNotAllowedToChangePassword;
                // Enum values without a case are shown by name in the unknown-exception template.
                default:
                    return string.Format(_strings.UnknownPasswordResetExceptionFromServer, exceptionType);
            }
        }

        /// <summary>
        /// The layout is message, blank line, details, because the newline placeholder appears
        /// twice. A null exception throws here.
        /// </summary>
        public static string FormatError(string errorMessage, Exception exception)
        {
            return string.Format("{0}{1}{1}{2}", errorMessage, Environment.NewLine, exception.Message);
        }

        private static string FormatError(string errorMessage, string details)
        {
            return string.Format("{0}{1}{1}{2}", errorMessage, Environment.NewLine, details);
        }

        private static Exception GetInnerMostException(Exception exception)
        {
            // Recurses along InnerException until it is null. An exception with no inner one
            // returns itself.
            return exception.InnerException == null
                       ? exception
                       : GetInnerMostException(exception.InnerException);
        }
    }
}
