/*
 * Carries the outcome of one event-based reset call to its completed handler. The constructor
 * passes error, cancellation and user state to AsyncCompletedEventArgs and keeps the raw results
 * array. Result guards every read with RaiseExceptionIfNecessary before it casts element zero, so
 * a handler that reads Result after a failed or cancelled call gets an exception instead of a
 * value. Each subclass only fixes T for one operation.
 */
namespace Dalnovik.CaltafenPasswordReset.Server
{
    using System;
    using System.ComponentModel;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    /// <summary>
    /// The completed-event arguments of ResetClient's event-based calls: each one reads its
    /// typed result from the first of the results, and throws the call's error on reading it.
    /// </summary>
    public class CompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        private readonly object[] _results;

        public CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            _results = results;
        }

        public T Result
        {
            get
            {
                // The base method throws a TargetInvocationException wrapping Error when there is
                // one, else InvalidOperationException when cancelled; check Error or Cancelled
                // first to avoid that.
                RaiseExceptionIfNecessary();
                // With no error, a null or empty array throws here, and a null element becomes
                // null for a reference T.
                return (T)_results[0];
            }
        }
    }

    public class PingCompletedEventArgs : CompletedEventArgs<string>
    {
        public PingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }

    public class GetDefaultLanguageCompletedEventArgs : CompletedEventArgs<string>
    {
        public GetDefaultLanguageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }

    public class GetPasswordResetPackageCompletedEventArgs : CompletedEventArgs<PasswordResetPackage>
    {
        public GetPasswordResetPackageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }

    public class GetQuestionCompletedEventArgs : CompletedEventArgs<string>
    {
        public GetQuestionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }

    public class GetPasswordPolicyCompletedEventArgs : CompletedEventArgs<EffectivePasswordPolicy>
    {
        public GetPasswordPolicyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
