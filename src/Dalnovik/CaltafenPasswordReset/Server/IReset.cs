/*
 * Declares the reset service's WCF contract in the Begin/End asynchronous pattern. Each Begin
 * method takes the operation's arguments plus a callback and state and returns an IAsyncResult;
 * its End method takes that result and yields the reply. Every operation may fault with a
 * PasswordResetExceptionType detail, and ResetPassword may also fault with
 * CaltafenPasswordPolicyErrorInfo. All but Ping and GetDefaultLanguage take a
 * ClientCallingContext.
 */
namespace Dalnovik.CaltafenPasswordReset.Server
{
    using System;
    using System.ServiceModel;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    /// <summary>
    /// The namespace must match the server's contract namespace, or messages will not bind to its
    /// operations.
    /// </summary>
    [ServiceContract(Namespace = Constants.ServiceNameSpace)]
    public interface IReset
    {
        /// <summary>
        /// AsyncPattern makes WCF pair BeginPing with EndPing by name into one operation named
        /// Ping; End methods carry no attribute of their own.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginPing(AsyncCallback callback, object asyncState);

        string EndPing(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginGetDefaultLanguage(AsyncCallback callback, object asyncState);

        string EndGetDefaultLanguage(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginGetPasswordResetPackage(ClientCallingContext clientCallingContext, AsyncCallback callback, object asyncState);

        PasswordResetPackage EndGetPasswordResetPackage(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginRequestMobileVerificationCode(ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Even with no reply, calling this End method is how a caller learns that the call
        /// faulted.
        /// </summary>
        void EndRequestMobileVerificationCode(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginGetQuestion(ClientCallingContext clientCallingContext, string[] answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId, AsyncCallback callback, object asyncState);

        string EndGetQuestion(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginGetPasswordPolicy(ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, AsyncCallback callback, object asyncState);

        EffectivePasswordPolicy EndGetPasswordPolicy(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        IAsyncResult BeginUnlockUser(ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, AsyncCallback callback, object asyncState);

        void EndUnlockUser(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(PasswordResetExceptionType))]
        [FaultContract(typeof(CaltafenPasswordPolicyErrorInfo))]
        IAsyncResult BeginResetPassword(ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string newPassword, string sessionId, AsyncCallback callback, object asyncState);

        void EndResetPassword(IAsyncResult result);
    }
}
