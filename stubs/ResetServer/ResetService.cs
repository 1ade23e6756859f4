// Stand-in for the password reset server and the e-mail resolver service: the reset service's
// operations (the IReset contract the app calls), working on the users of the data file.
namespace ResetServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    /// <summary>
    /// A fault the SOAP layer sends back with the given detail.
    /// </summary>
    public class ResetFault : Exception
    {
        public ResetFault(object detail)
            : base(detail is CaltafenPasswordPolicyErrorInfo ? "The password does not satisfy the password policy." : detail.ToString())
        {
            Detail = detail;
        }

        public object Detail { get; }
    }

    public class ResetService
    {
        private const string Digits = "0123456789";
        private const string LettersAndDigits = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        private readonly object _sync = new object();
        private readonly ServerData _data;
        private readonly string _outboxPath;
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();

        public ResetService(ServerData data, string outboxPath)
        {
            _data = data;
            _outboxPath = outboxPath;
        }

        private class Session
        {
            public string Id;
            public UserRecord User;
            public string Code;
            public string Prefix = string.Empty;
        }

        /// <summary>
        /// Runs one operation; parameters are keyed by their names in the contract. Void
        /// operations return null.
        /// </summary>
        public object Invoke(string operation, IReadOnlyDictionary<string, object> parameters)
        {
            T Get<T>(string name) => parameters.TryGetValue(name, out var value) && value is T typed ? typed : default(T);

            var context = Get<ClientCallingContext>("clientCallingContext");
            var code = Get<string>("mobileCode");
            var answers = Get<string[]>("answers");
            var sessionId = Get<string>("sessionId");
            lock (_sync)
            {
                switch (operation)
                {
                    case "Ping":
                        return "ResetServer stand-in 1.0";
                    case "GetPasswordResetPackage":
                        return GetPasswordResetPackage(context);
                    case "RequestMobileVerificationCode":
                        SendCode(GetSession(context, sessionId), Get<string>("messageCodePrefix"));
                        return null;
                    case "GetQuestion":
                    {
                        var index = Get<int>("questionIndex");
                        var session = Check(context, sessionId, code, Get<string[]>("answersToPreviousQuestions"), index);
                        return session.User.Questions[index].Question;
                    }
                    case "GetPasswordPolicy":
                        return Passwords.BuildPolicy(Check(context, sessionId, code, answers, null).User);
                    case "UnlockUser":
                        UnlockUser(Check(context, sessionId, code, answers, null));
                        return null;
                    case "ResetPassword":
                        ResetPassword(Check(context, sessionId, code, answers, null), Get<string>("newPassword") ?? string.Empty);
                        return null;
                    default:
                        throw new NotSupportedException("The operation '" + operation + "' is not supported.");
                }
            }
        }

        private UserRecord FindUser(string userName)
        {
            // Accepts "name", "DOMAIN\name" and "name@domain".
            var name = userName ?? string.Empty;
            name = name.Substring(name.LastIndexOf('\\') + 1);
            if (name.Contains('@'))
            {
                name = name.Substring(0, name.IndexOf('@'));
            }

            return _data.Users.FirstOrDefault(user => string.Equals(user.AccountName, name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsLockedOutFromReset(UserRecord user)
        {
            return user.LockoutThreshold > 0 && user.WrongAnswerCount >= user.LockoutThreshold;
        }

        private PasswordResetPackage GetPasswordResetPackage(ClientCallingContext context)
        {
            var user = FindUser(context?.UserName) ?? throw new ResetFault(PasswordResetExceptionType.UnknownUser);
            var session = new Session { Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), User = user };
            _sessions[session.Id] = session;

            var state = user.UserResetState;
            if ((state == UserResetPolicyState.Ok || state == UserResetPolicyState.OkNoEnrollment) && IsLockedOutFromReset(user))
            {
                state = UserResetPolicyState.LockedOut;
            }

            return new PasswordResetPackage
            {
                SessionId = session.Id,
                LockoutThreshold = user.LockoutThreshold,
                NumberOfQuestions = user.UseSecretQuestions ? user.Questions.Count : 0,
                WrongAnswerCount = user.WrongAnswerCount,
                UserResetState = state,
                IsAccountDisabled = user.IsAccountDisabled,
                IsUserLockedOut = user.IsUserLockedOut,
                IsUnlockAllowed = user.IsUnlockAllowed,
                AllowUsersToUnlockWithoutChangingPassword = user.AllowUsersToUnlockWithoutChangingPassword,
                UseMobileVerification = user.UseMobileVerification,
                UseComplexMobileVerificationCode = user.UseComplexMobileVerificationCode,
                UseSecretQuestions = user.UseSecretQuestions,
                MobilePhoneNumber = user.MobilePhoneNumber,
                IsAllowedToChangePassword = user.IsAllowedToChangePassword,
                LanguageId = user.LanguageId,
                UserSamName = user.AccountName,
                UserDnsDomainName = user.DomainName
            };
        }

        private Session GetSession(ClientCallingContext context, string sessionId)
        {
            if (sessionId == null || !_sessions.TryGetValue(sessionId, out var session) || session.User != FindUser(context?.UserName))
            {
                throw new ResetFault(PasswordResetExceptionType.InvalidSession);
            }

            return session;
        }

        private void SendCode(Session session, string prefix)
        {
            var user = session.User;
            if (string.IsNullOrEmpty(user.MobilePhoneNumber))
            {
                throw new ResetFault(PasswordResetExceptionType.MobileNumberMissing);
            }

            var characters = user.UseComplexMobileVerificationCode ? LettersAndDigits : Digits;
            session.Code = RandomNumberGenerator.GetString(characters, user.UseComplexMobileVerificationCode ? 8 : 6);
            session.Prefix = prefix ?? string.Empty;

            var line = "SMS to " + user.MobilePhoneNumber + ": " + session.Prefix + session.Code;
            Console.WriteLine(line);
            File.AppendAllText(_outboxPath, line + Environment.NewLine);
        }

        /// <summary>
        /// The checks shared by the operations after the package: the session, the mobile code and
        /// the answers before questionIndex, or all answers when it is null.
        /// </summary>
        private Session Check(ClientCallingContext context, string sessionId, string code, string[] answers, int? questionIndex)
        {
            var session = GetSession(context, sessionId);
            var user = session.User;
            if (user.UseMobileVerification)
            {
                if (session.Code == null)
                {
                    throw new ResetFault(PasswordResetExceptionType.MobileVerificationConsumedOrMissing);
                }

                // The app may send the whole text message, so its prefix is taken off.
                var sent = (code ?? string.Empty).Trim();
                var prefix = session.Prefix.Trim();
                if (prefix.Length > 0 && sent.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    sent = sent.Substring(prefix.Length).Trim();
                }

                if (!string.Equals(sent, session.Code, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ResetFault(PasswordResetExceptionType.WrongMobileVerification);
                }
            }

            if (!user.UseSecretQuestions)
            {
                if (questionIndex.HasValue)
                {
                    throw new ResetFault(PasswordResetExceptionType.QuestionsNotEnabled);
                }

                return session;
            }

            var answered = questionIndex ?? user.Questions.Count;
            if (answered < 0 || answered >= user.Questions.Count && questionIndex.HasValue)
            {
                throw new ResetFault(PasswordResetExceptionType.InvalidQuestionId);
            }

            if (IsLockedOutFromReset(user))
            {
                throw new ResetFault(PasswordResetExceptionType.LockedOut);
            }

            for (var i = 0; i < answered; i++)
            {
                var answer = answers != null && i < answers.Length ? answers[i] : null;
                if (!string.Equals(answer, user.Questions[i].Answer, StringComparison.OrdinalIgnoreCase))
                {
                    user.WrongAnswerCount++;
                    throw new ResetFault(IsLockedOutFromReset(user) ? PasswordResetExceptionType.LockedOut : PasswordResetExceptionType.WrongAnswer);
                }
            }

            return session;
        }

        private void UnlockUser(Session session)
        {
            var user = session.User;
            if (!user.IsUnlockAllowed || !user.AllowUsersToUnlockWithoutChangingPassword)
            {
                throw new ResetFault(PasswordResetExceptionType.NotAllowedToReset);
            }

            user.IsUserLockedOut = false;
            _sessions.Remove(session.Id);
            Console.WriteLine("Unlocked " + user.AccountName);
        }

        private void ResetPassword(Session session, string newPassword)
        {
            var user = session.User;
            if (!user.IsAllowedToChangePassword)
            {
                throw new ResetFault(PasswordResetExceptionType.NotAllowedToChangePassword);
            }

            var policy = Passwords.BuildPolicy(user);
            if (!Passwords.SatisfiesDeviceRules(policy, newPassword))
            {
                throw new ResetFault(PasswordResetExceptionType.PasswordPolicyNotSatisifed);
            }

            var errorInfo = Passwords.CheckServerRules(policy, user, newPassword);
            if (errorInfo != null)
            {
                throw new ResetFault(errorInfo);
            }

            user.History.Insert(0, user.Password);
            user.Password = newPassword;
            user.IsUserLockedOut = false;
            user.WrongAnswerCount = 0;
            _sessions.Remove(session.Id);
            Console.WriteLine("Password of " + user.AccountName + " reset");
        }
    }
}
