/*
 * Callback form of the reset server's operations, mirroring IReset without Begin/End pairs. Each
 * method starts a call and delivers its outcome as an AsyncResult to the given callback: the
 * generic form for calls with a reply, the plain form for calls without one. Answer lists are
 * List<string> here, where IReset takes string[].
 */
using System;
using System.Collections.Generic;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// The reset server's operations; each result reaches its callback.
    /// </summary>
    public interface IAsyncResetClient
    {
        void Ping(Action<AsyncResult<string>> resultCallback);
        void GetDefaultLanguage(Action<AsyncResult<string>> resultCallback);
        void GetPasswordResetPackage(ClientCallingContext clientCallingContext, Action<AsyncResult<PasswordResetPackage>> resultCallback);
        void RequestMobileVerificationCode(ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId, Action<AsyncResult> resultCallback);
        void GetQuestion(ClientCallingContext clientCallingContext, List<string> answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId, Action<AsyncResult<string>> resultCallback);
        void GetPasswordPolicy(ClientCallingContext clientCallingContext, string mobileCode, List<string> answers, string sessionId, Action<AsyncResult<EffectivePasswordPolicy>> resultCallback);
        void UnlockUser(ClientCallingContext clientCallingContext, string mobileCode, List<string> answers, string sessionId, Action<AsyncResult> resultCallback);
        void ResetPassword(ClientCallingContext clientCallingContext, string mobileCode, List<string> answers, string newPassword, string sessionId, Action<AsyncResult> resultCallback);
    }
}
