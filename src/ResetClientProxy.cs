/*
 * Wraps the reset service's Begin/End operation pairs in tasks and turns each completion into an
 * AsyncResult passed to a callback. Each public method starts the call through IReset and hands
 * the task to ContinueWithCallback, which runs on the scheduler given at construction. Callbacks
 * fire for both success and failure. An exception thrown while starting a call goes straight to
 * the caller instead of to the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Dalnovik.CaltafenPasswordReset.Server;

namespace Caltafen.uReset.Mobile.Reset
{
    public class ResetClientProxy : IAsyncResetClient
    {
        private readonly ResetClient _service;
        /// <summary>
        /// Scheduler on which every continuation, and so every callback, runs.
        /// </summary>
        private readonly TaskScheduler _mainThreadSynchronizationContext;

        public ResetClientProxy(Binding binding, EndpointAddress endpointAddress, TaskScheduler mainThreadSynchronizationContext)
        {
            Tracer.LogEntrance(binding, endpointAddress, mainThreadSynchronizationContext);

            _service = new ResetClient(binding, endpointAddress);
            _mainThreadSynchronizationContext = mainThreadSynchronizationContext;

            Tracer.LogExit();
        }

        /// <summary>
        /// Exposes the generated client through IReset, whose Begin/End methods the FromAsync calls
        /// bind to.
        /// </summary>
        private IReset ClientInterface
        {
            get { return _service; }
        }

        public void Ping(Action<AsyncResult<string>> resultCallback)
        {
            // Ping takes no arguments, so its Begin/End pair is passed directly with a null state.
            var task = Task.Factory.FromAsync(ClientInterface.BeginPing, ClientInterface.EndPing, null);
            ContinueWithCallback(resultCallback, task);
        }

        public void GetDefaultLanguage(Action<AsyncResult<string>> resultCallback)
        {
            var task = Task.Factory.FromAsync(ClientInterface.BeginGetDefaultLanguage, ClientInterface.EndGetDefaultLanguage, null);
            ContinueWithCallback(resultCallback, task);
        }

        public void GetPasswordResetPackage(ClientCallingContext clientCallingContext, Action<AsyncResult<PasswordResetPackage>> resultCallback)
        {
            // The single context argument fits a FromAsync overload that takes arguments; methods
            // with more arguments capture them in a lambda instead.
            var task = Task.Factory.FromAsync(ClientInterface.BeginGetPasswordResetPackage, ClientInterface.EndGetPasswordResetPackage, clientCallingContext, null);
            ContinueWithCallback(resultCallback, task);
        }
        public void RequestMobileVerificationCode(ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId, Action<AsyncResult> resultCallback)
        {
            // The End method returns no value, so the resulting Task goes through the non-generic
            // callback path.
            var task = Task.Factory.FromAsync((callback, state) => ClientInterface.BeginRequestMobileVerificationCode(clientCallingContext, messageCodePrefix, sessionId, callback, state),
                                                     ClientInterface.EndRequestMobileVerificationCode, null);
            ContinueWithCallback(resultCallback, task);
        }
        public void GetQuestion(ClientCallingContext clientCallingContext, List<string> answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId, Action<AsyncResult<string>> resultCallback)
        {
            // The list is copied to an array when the call starts, so a null list throws out of
            // GetQuestion rather than reaching the callback.
            var task = Task.Factory.FromAsync((callback, state) => ClientInterface.BeginGetQuestion(clientCallingContext, answersToPreviousQuestions.ToArray(), mobileCode, questionIndex, sessionId, callback, state),
                                                     ClientInterface.EndGetQuestion, null);
            ContinueWithCallback(resultCallback, task);
        }

        public void GetPasswordPolicy(ClientCallingContext clientCallingContext, string mobileCode, List<string> answers, string sessionId, Action<AsyncResult<EffectivePasswordPolicy>> resultCallback)
        {
            var task = Task.Factory.FromAsync((callback, state) => ClientInterface.BeginGetPasswordPolicy(clientCallingContext, mobileCode, answers.ToArray(), sessionId, callback, state), ClientInterface.EndGetPasswordPolicy, null);
            ContinueWithCallback(resultCallback, task);
        }

        public void UnlockUser(ClientCallingContext clientCallingContext, string mobileCode, List<string> answers, string sessionId, Action<AsyncResult> resultCallback)
        {
            var task = Task.Factory.FromAsync((callback, state) => ClientInterface.BeginUnlockUser(clientCallingContext, mobileCode, answers.ToArray(), sessionId, callback, state), ClientInterface.EndUnlockUser, null);
            ContinueWithCallback(resultCallback, task);
        }

        public void ResetPassword(ClientCallingContext clientCallingContext, string mobileCode, List<string> answers, string newPassword, string sessionId, Action<AsyncResult> resultCallback)
        {
            var task = Task.Factory.FromAsync((callback, state) => ClientInterface.BeginResetPassword(clientCallingContext, mobileCode, answers.ToArray(), newPassword, sessionId, callback, state), ClientInterface.EndResetPassword, null);
            ContinueWithCallback(resultCallback, task);
        }

        void ContinueWithCallback<T>(Action<AsyncResult<T>> callBack, Task<T> task)
        {
            // ContinueWith is called without options, so the continuation runs for any outcome of
            // the task.
            task.ContinueWith(t =>
            {
                // A failure is unwrapped to the first inner exception of the AggregateException,
                // or to the aggregate itself if it has none. On success, task.Result is read.
                var result = task.Exception == null ? new AsyncResult<T>(task.Result) : new AsyncResult<T>(task.Exception.InnerExceptions.FirstOrDefault() ?? task.Exception);
                callBack(result);
            }, _mainThreadSynchronizationContext);
        }

        void ContinueWithCallback(Action<AsyncResult> callBack, Task task)
        {
            task.ContinueWith(t =>
            {
                // Non-generic calls report only whether an exception occurred.
                var result = task.Exception == null ? new AsyncResult() : new AsyncResult(task.Exception.InnerExceptions.FirstOrDefault() ?? task.Exception);
                callBack(result);
            }, _mainThreadSynchronizationContext);
        }
    }
}
