/*
 * Holds the state of one password reset in progress as a data contract: the server's reset
 * package, answers and questions, wrong-answer count, verification code, chosen server and
 * backend, and the current view with a back stack of navigation frames. InitializeNew and Clear
 * reset the reset-specific parts when a new package arrives, leaving the server, backend and
 * navigation fields as they are.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset
{
    [DataContract(Namespace = "http://schemas.dalnovik.com/SPR")]
    public class ResetSession
    {
        /// <summary>
        /// Compared by equality in IsLatestVersion, so changing it makes every stored session fail
        /// that check and be replaced on load.
        /// </summary>
        private const int LatestVersion = 3;
        private Stack<StackFrame> _backStack;

        public ResetSession()
        {
            // Version numbering need to be initialized so that we don't load a session serialized
            // as version 1 (when the version variable was introduced)
            Version = LatestVersion;
        }

        [DataMember]
        public int Version { get; set; }
        public bool IsLatestVersion => Version == LatestVersion;
        [DataMember]
        public int WrongAnswerCount { get; set; }
        public string SessionId => PasswordResetPackage != null ? PasswordResetPackage.SessionId : string.Empty;
        [DataMember]
        public PasswordResetPackage PasswordResetPackage { get; set; }
        [DataMember]
        public EffectivePasswordPolicy EffectivePasswordPolicy { get; set; }
        [DataMember]
        public List<string> Answers { get; set; }
        [DataMember]
        public List<string> Questions { get; set; }

        /// <summary>
        /// Attempts left before lockout, the package threshold minus wrong answers so far; for
        /// example a threshold of 5 with 2 wrong answers gives 3. Without a package it is 0.
        /// </summary>
        public int WrongAnswerCountLeft => PasswordResetPackage != null ? PasswordResetPackage.LockoutThreshold - WrongAnswerCount : 0;

        [DataMember]
        public string MobileVerificationCode { get; set; }
        [DataMember]
        public bool ShowCharactersInAnswerField { get; set; }
        [DataMember]
        public DateTime LastSessionTimeStamp { get; set; }
        /// <summary>
        /// These two carry no DataMember attribute, so the data contract leaves them out.
        /// </summary>
        public string NewPassword { get; set; }
        public string ConfirmedPassword { get; set; }

        [DataMember]
        public bool ShowPassword { get; set; }

        [DataMember]
        public SprServer Server { get; set; }
        [DataMember]
        public CaltafenBackendVersion BackendVersion { get; set; }

        [DataMember]
        public string UResetBackendUrl { get; set; }

        [DataMember]
        public ViewType CurrentView { get; set; }
        [DataMember]
        public int CurrentSubViewIndex { get; set; }

        /// <summary>
        /// Created lazily, so a session whose BackStackList was never set still yields an empty
        /// stack.
        /// </summary>
        public Stack<StackFrame> BackStack
        {
            get
            {
                if (_backStack == null)
                {
                    _backStack = new Stack<StackFrame>();
                }
                return _backStack;
            }
        }

        /// <summary>
        /// Serialized form of the back stack. ToArray lists frames top first, and the Stack
        /// constructor pushes in array order, so the setter reverses first. For example frames
        /// pushed A, B, C serialize as C, B, A, are reversed to A, B, C and pushed back, leaving C
        /// on top again. The setter reverses the given array in place and throws on null.
        /// </summary>
        [DataMember]
        public StackFrame[] BackStackList
        {
            get
            {
                return BackStack.ToArray();
            }
            set
            {
                Array.Reverse(value);
                _backStack = new Stack<StackFrame>(value);
            }
        }

        public void InitializeNew(PasswordResetPackage package)
        {
            Tracer.LogEntrance(package);
            Clear();

            PasswordResetPackage = package;
            // With secret questions, both lists are filled with NumberOfQuestions empty strings,
            // for example three slots each for three questions, so entries can be set by index.
            if (PasswordResetPackage.UseSecretQuestions)
            {
                Answers = new List<string>(PasswordResetPackage.NumberOfQuestions);
                Questions = new List<string>(PasswordResetPackage.NumberOfQuestions);
                for (int i = 0; i <= PasswordResetPackage.NumberOfQuestions - 1; i++)
                {
                    Answers.Add(string.Empty);
                    Questions.Add(string.Empty);
                }
            }
            WrongAnswerCount = package.WrongAnswerCount;
            Tracer.LogExit();
        }

        public void Clear()
        {
            Answers = new List<string>();
            EffectivePasswordPolicy = null;
            MobileVerificationCode = null;
            LastSessionTimeStamp = DateTime.MinValue;
            PasswordResetPackage = null;
        }
    }
}
