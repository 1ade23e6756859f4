/*
 * Defines the serializable data types for a password reset service: calling contexts, the
 * per-session reset package, and a password policy built from named rules. A PasswordDetails
 * instance scans a candidate password once, counting characters by group and measuring the longest
 * run of repeated characters. Each rule derived from PasswordRuleBase reads those counts, or the
 * raw password, in GetIsSatisfied. Callers go through IsSatisfied, which caches the last result on
 * the rule instance. EffectivePasswordPolicy keys its rules by Name, and CompositeRule keys its
 * character-group children the same way, so each name can be stored only once in each dictionary.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    ///   Calling Context for Reset clients
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class ClientCallingContext
    {

        /// <summary>
        /// Leaves all three properties null; ToString substitutes empty strings for them, so
        /// formatting an instance built this way still works.
        /// </summary>
        public ClientCallingContext()
        {
            
        }

        /// <summary>
        /// ClientAddress is not a parameter and stays null until it is assigned separately.
        /// </summary>
        public ClientCallingContext(string userName, string deviceType)
        {
            DeviceType = deviceType;
            UserName = userName;
        }

        /// <summary>
        ///   Network address of the client.
        /// </summary>
        [DataMember]
        public string ClientAddress { get; set; }

        /// <summary>
        ///   Device type for the calling client
        /// </summary>
        [DataMember]
        public string DeviceType { get; set; }

        /// <summary>
        ///   Name of the user
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        ///   Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///   A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Null properties render as empty text; for example, UserName "u1" with the other two
            // null gives "User 'u1' from client '' ()."
            return string.Format("User '{0}' from client '{1}' ({2}).", UserName ?? string.Empty,
                                 ClientAddress ?? string.Empty, DeviceType ?? string.Empty);
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class ClientDomainCallingContext
    {
        /// <summary>
        /// ClientAddress and DeviceType can be set only here because their setters are private,
        /// while DomainName stays writable afterwards.
        /// </summary>
        public ClientDomainCallingContext(string domainName, string clientAddress, string deviceType)
        {
            ClientAddress = clientAddress;
            DeviceType = deviceType;
            DomainName = domainName;
        }

        [DataMember]
        public string ClientAddress { get; private set; }

        [DataMember]
        public string DeviceType { get; private set; }

        [DataMember]
        public string DomainName { get; set; }

        public override string ToString()
        {
            // No null substitution here, but string.Format renders a null argument as empty text,
            // so null properties still produce a well-formed message.
            return string.Format("Domain {0} from client {1} ({2}).", DomainName, ClientAddress, DeviceType);
        }
    }

    /// <summary>
    /// Carries the state of one reset session, such as lockout counters, the user's directory
    /// names, and the policy switches that decide which verification steps and unlock options
    /// apply.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class PasswordResetPackage
    {
        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public int LockoutThreshold { get; set; }

        [DataMember]
        public int NumberOfQuestions { get; set; }

        [DataMember]
        public int WrongAnswerCount { get; set; }



        /// <summary>
        /// This property has no DataMember, so it is not serialized; the receiver recomputes it
        /// from the two counters. With a threshold of 3, a count of 3 gives true and 2 gives false;
        /// a threshold of 0 gives true even with no wrong answers.
        /// </summary>
        public bool IsLockedOutFromSpr
        {
            get { return WrongAnswerCount >= LockoutThreshold; }
        }

        [DataMember]
        public UserResetPolicyState UserResetState { get; set; }

        [DataMember]
        public bool IsUnlockAllowed { get; set; }

        [DataMember]
        public bool AllowUsersToUnlockWithoutChangingPassword { get; set; }

        [DataMember]
        public bool UseComplexMobileVerificationCode { get; set; }

        [DataMember]
        public string UserDnsDomainName { get; set; }

        [DataMember]
        public string UserSamName { get; set; }

        [DataMember]
        public string MobilePhoneNumber { get; set; }

        [DataMember]
        public bool IsUserLockedOut { get; set; }

        [DataMember]
        public bool UseMobileVerification { get; set; }

        [DataMember]
        public bool UseSecretQuestions { get; set; }

        [DataMember]
        public bool IsAccountDisabled { get; set; }

        [DataMember]
        public bool ReplaceFinishedMessage { get; set; }

        [DataMember]
        public string AdditionalFinishedMessage { get; set; }

        [DataMember]
        public string LanguageId { get; set; }

        [DataMember]
        public bool IsAllowedToChangePassword { get; set; }
    }

    /// <summary>
    /// Counts only cased letters, through PasswordDetails.Alpha, which is Upper plus Lower.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class AlphaRule : PasswordIntRule
    {
        public const string RuleName = "Alpha";

        public AlphaRule(string caption, int value)
            : base(caption, value)
        {
        }

        public AlphaRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // For "Ab1", Alpha is 2, so Value 2 passes and Value 3 fails; OtherLetter characters
            // such as ideographs are not part of Alpha.
            return passwordDetails.Alpha >= Value;
        }
    }

    /// <summary>
    /// Groups character-class rules and passes when at least Value of its children pass, for
    /// example "two of upper, lower, digit, special".
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class CompositeRule : PasswordRuleBase
    {
        public const string RuleName = "RequiredCharacterGroups";

        public CompositeRule()
        {
            
        }

        public CompositeRule(string caption, int value)
            : base(caption)
        {
            Value = value;
        }

        /// <summary>
        /// Serialized store of child rules, keyed by each child's Name; it may arrive null and is
        /// then created lazily through Rules.
        /// </summary>
        [DataMember]
        public Dictionary<string, PasswordIntRule> RuleDictionary { get; set; }

        /// <summary>
        /// The order follows the dictionary's enumeration, not the order in which the children were
        /// set.
        /// </summary>
        public IEnumerable<PasswordIntRule> ChildRules
        {
            get { return Rules.Values; }
        }

        public override string Name
        {
            get { return RuleName; }
        }

        /// <summary>
        /// Creating the dictionary on first use keeps every accessor working when RuleDictionary is
        /// null, as it is after the parameterless constructor.
        /// </summary>
        private Dictionary<string, PasswordIntRule> Rules
        {
            get { return RuleDictionary ?? (RuleDictionary = new Dictionary<string, PasswordIntRule>()); }
        }

        [DataMember]
        public int Value { get; set; }

        /// <summary>
        /// Each getter looks up a fixed key matching the RuleName constant of the corresponding
        /// rule class, but the setter stores under value.Name. Assigning, say, a DigitRule here
        /// stores it under "Digit". Assigning null is ignored and does not remove an existing
        /// child, and assigning the same name twice throws from Dictionary.Add.
        /// </summary>
        public PasswordIntRule AlphaRule
        {
            get { return GetRule("Alpha"); }
            set { SetRule(value); }
        }

        public PasswordIntRule NonAlphaRule
        {
            get { return GetRule("NonAlpha"); }
            set { SetRule(value); }
        }

        public PasswordIntRule DigitRule
        {
            get { return GetRule("Digit"); }
            set { SetRule(value); }
        }

        public PasswordIntRule SpecialRule
        {
            get { return GetRule("Special"); }
            set { SetRule(value); }
        }

        public PasswordIntRule UnicodeRule
        {
            get { return GetRule("Unicode"); }
            set { SetRule(value); }
        }

        public PasswordIntRule LowerCaseRule
        {
            get { return GetRule("Lower"); }
            set { SetRule(value); }
        }

        public PasswordIntRule UpperCaseRule
        {
            get { return GetRule("Upper"); }
            set { SetRule(value); }
        }

        /// <summary>
        /// True when the number of occupied group slots equals Value, meaning every configured
        /// group must pass; for example, Digit, Upper and Special present with Value 3 gives true,
        /// and with Value 2 gives false. Children stored under other keys are not counted.
        /// </summary>
        public bool RequireAllChildren
        {
            get
            {
                int count = 0;
                if (AlphaRule != null)
                {
                    ++count;
                }

                if (DigitRule != null)
                {
                    ++count;
                }

                if (LowerCaseRule != null)
                {
                    ++count;
                }

                if (NonAlphaRule != null)
                {
                    ++count;
                }

                if (SpecialRule != null)
                {
                    ++count;
                }

                if (UnicodeRule != null)
                {
                    ++count;
                }

                if (UpperCaseRule != null)
                {
                    ++count;
                }

                return count == Value;
            }
        }

        /// <summary>
        /// Dictionary.Add throws an ArgumentException when a child with the same Name is already
        /// present, so this cannot replace a child.
        /// </summary>
        private void SetRule(PasswordIntRule rule)
        {
            if (rule != null)
            {
                Rules.Add(rule.Name, rule);
            }
        }

        /// <summary>
        /// Returns null for a missing key instead of letting the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private PasswordIntRule GetRule(string name)
        {
            if (!Rules.ContainsKey(name))
            {
                return null;
            }

            return Rules[name];
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Null entries are skipped, and each child is asked through its cached IsSatisfied.
            // For children Digit(1), Upper(1) and Special(1) with Value 2, the password "Abc1"
            // passes Digit and Upper and fails Special, so the count of 2 is at least 2 and the
            // result is true. With Value 0, any password passes, even with no children.
            return Rules.Values.Count(rule => rule != null && rule.IsSatisfied(password, passwordDetails, userNameDetails)) >= Value;
        }
    }

    /// <summary>
    /// Limits runs of the same character repeated back to back, using
    /// PasswordDetails.ConsecutiveCharacters.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class ConsecutiveRule : PasswordIntRule
    {
        public const string RuleName = "DisallowConsecutive";

        public ConsecutiveRule(string caption, int value)
            : base(caption, value)
        {
        }

        public ConsecutiveRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // The comparison is strict. With Value 3, "aab" (run 2) passes and "aaab" (run 3)
            // fails. Value 1 passes only passwords with no adjacent repeats, and Value 0 fails
            // every password, because the run length is never below 0.
            return passwordDetails.ConsecutiveCharacters < Value;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class DictionaryRule : PasswordRuleBase
    {
        public const string RuleName = "DictionaryFileName";

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Evaluation here returns false for every input.
            return false;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class DigitRule : PasswordIntRule
    {
        public const string RuleName = "Digit";

        public DigitRule(string caption, int value)
            : base(caption, value)
        {
        }

        public DigitRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            return passwordDetails.Digit >= Value;
        }
    }

    /// <summary>
    /// The KnownType list lets the data contract serializer read and write the concrete rule
    /// classes held as PasswordRuleBase values in the rules dictionary. A rule class left off this
    /// list cannot round-trip inside a policy.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    [KnownType(typeof(AlphaRule))]
    [KnownType(typeof(CompositeRule))]
    [KnownType(typeof(ConsecutiveRule))]
    [KnownType(typeof(DictionaryRule))]
    [KnownType(typeof(DigitRule))]
    [KnownType(typeof(EndingDigitRule))]
    [KnownType(typeof(HistoryRule))]
    [KnownType(typeof(IncrementalRule))]
    [KnownType(typeof(LowerCaseRule))]
    [KnownType(typeof(MaxCommonSubStringInCurrentRule))]
    [KnownType(typeof(MaximumLengthRule))]
    [KnownType(typeof(MinChangedCharactersByPositionRule))]
    [KnownType(typeof(MinimumLengthRule))]
    [KnownType(typeof(NonAlphaRule))]
    [KnownType(typeof(PasswordIntRule))]
    [KnownType(typeof(RegexRule))]
    [KnownType(typeof(SpecialRule))]
    [KnownType(typeof(StartingDigitRule))]
    [KnownType(typeof(UnicodeRule))]
    [KnownType(typeof(UpperCaseRule))]
    [KnownType(typeof(UserNameRule))]
    [KnownType(typeof(UserNamePartRule))]
    [KnownType(typeof(PassphraseRule))]
    public class EffectivePasswordPolicy
    {
        /// <summary>
        /// This public field is the serialized store; code in this class reaches it through
        /// RulesDictionary, which creates it when it is null.
        /// </summary>
        [DataMember]
        public Dictionary<string, PasswordRuleBase> _rulesDictionary;

        [DataMember]
        public UserNameDetails UserNameDetails { get; set; }

        public bool HasCaltafenPasswordPolicy
        {
            // Only the source name decides this. Setting CaltafenPolicyIgnored does not change it.
            get { return !string.IsNullOrEmpty(CaltafenPasswordPolicySourceName); }
        }

        public bool CaltafenPolicyIgnored { get; set; }

        public string CaltafenPasswordPolicySourceName { get; set; }

        public string DomainPasswordPolicySourceName { get; set; }

        public string FinegrainedPasswordPolicySourceName { get; set; }

        /// <summary>
        /// Null when the policy has no minimum-length rule; otherwise it is that rule's Value.
        /// </summary>
        public int? MinLength
        {
            get
            {
                var minLengthRule = MinimumLengthRule as MinimumLengthRule;
                return minLengthRule != null ? minLengthRule.Value : (int?)null;
            }
        }

        [DataMember]
        public PasswordRulesSetting RulesSetting { get; set; }

        public PasswordRuleBase MinimumLengthRule
        {
            get { return GetRule("MinimumLength") as PasswordIntRule; }
        }

        /// <summary>
        /// Each accessor here looks up a fixed key equal to the RuleName of one rule class and
        /// returns null when the policy has no such rule.
        /// </summary>
        public PasswordRuleBase MaximumLengthRule
        {
            get { return GetRule("MaximumLength"); }
        }

        public PasswordRuleBase ConsecutiveRule
        {
            get { return GetRule("DisallowConsecutive"); }
        }

        public PasswordRuleBase StartingDigitRule
        {
            get { return GetRule("DisallowStartingDigit"); }
        }

        public PasswordRuleBase EndingDigitRule
        {
            get { return GetRule("DisallowEndingDigit"); }
        }

        public PasswordRuleBase UserNameRule
        {
            get { return GetRule("DisallowUserName"); }
        }

        public PasswordRuleBase UserNamePartRule
        {
            get { return GetRule("DisallowUserNameParts"); }
        }

        /// <summary>
        /// The "as" cast returns null both when the rule is absent and when the entry under that
        /// name is not a CompositeRule.
        /// </summary>
        public CompositeRule CompositeRule
        {
            get { return GetRule(CompositeRule.RuleName) as CompositeRule; }
        }

        public PasswordRuleBase IncrementalRule
        {
            get { return GetRule("DisallowIncremental"); }
        }

        public PasswordRuleBase MinChangedCharactersByPositionRule
        {
            get { return GetRule("MinChangedCharactersByPosition"); }
        }

        public PasswordRuleBase MaxCommonSubStringInCurrentRule
        {
            get { return GetRule("MaxCommonSubStringInCurrent"); }
        }

        public PasswordRuleBase DictionaryRule
        {
            get { return GetRule("DictionaryFileName"); }
        }

        public PasswordRuleBase HistoryRule
        {
            get { return GetRule("PasswordHistory"); }
        }

        public PasswordRuleBase RegexRule
        {
            get { return GetRule("Regex"); }
        }

        public PasswordRuleBase PassphraseRule
        {
            get { return GetRule("Passphrase"); }
        }

        [DataMember]
        public string AdditionalClientMessage { get; set; }

        /// <summary>
        /// Builds a new list on each call, so adding to or removing from the result does not change
        /// the policy; use SetRule for that.
        /// </summary>
        public List<PasswordRuleBase> Rules
        {
            get { return new List<PasswordRuleBase>(RulesDictionary.Values); }
        }

        private Dictionary<string, PasswordRuleBase> RulesDictionary
        {
            get { return _rulesDictionary ?? (_rulesDictionary = new Dictionary<string, PasswordRuleBase>()); }
        }

        /// <summary>
        /// Null is ignored. A second rule with an existing Name throws from Dictionary.Add, so
        /// rules cannot be replaced through this method.
        /// </summary>
        public void SetRule(PasswordRuleBase rule)
        {
            if (rule != null)
            {
                RulesDictionary.Add(rule.Name, rule);
            }
        }

        /// <summary>
        /// Returns null for a missing key, which every named accessor above passes through to its
        /// caller.
        /// </summary>
        private PasswordRuleBase GetRule(string name)
        {
            if (!RulesDictionary.ContainsKey(name))
            {
                return null;
            }

            return RulesDictionary[name];
        }
    }

    /// <summary>
    /// Depends only on DigitLast, so an empty password, which never sets that flag, passes.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class EndingDigitRule : PasswordRuleBase
    {
        public const string RuleName = "DisallowEndingDigit";

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Returns TRUE if the password does NOT end with a digit
            return !passwordDetails.DigitLast;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class HistoryRule : PasswordIntRule
    {
        public const string RuleName = "PasswordHistory";

        public HistoryRule(string caption, int value)
            : base(caption, value)
        {
        }

        public HistoryRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Has no algorithmic implementation
            return false;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class IncrementalRule : PasswordRuleBase
    {
        public const string RuleName = "DisallowIncremental";

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Evaluation here returns false for every password.
            return false;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class LowerCaseRule : PasswordIntRule
    {
        public const string RuleName = "Lower";

        public LowerCaseRule(string caption, int value)
            : base(caption, value)
        {
        }

        public LowerCaseRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Counts only the LowercaseLetter category, so uncased letters and titlecase letters
            // do not add to it.
            return passwordDetails.Lower >= Value;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class MaxCommonSubStringInCurrentRule : PasswordIntRule
    {
        public const string RuleName = "MaxCommonSubStringInCurrent";

        public MaxCommonSubStringInCurrentRule(string caption, int value)
            : base(caption, value)
        {
        }

        public MaxCommonSubStringInCurrentRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Has no algorithmic implementation
            return false;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class MaximumLengthRule : PasswordIntRule
    {
        public const string RuleName = "MaximumLength";

        public MaximumLengthRule(string caption, int value)
            : base(caption, value)
        {
        }

        public MaximumLengthRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        /// <summary>
        /// A null password passes, because the result starts true and is only checked when a
        /// password is given.
        /// </summary>
        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            bool isSatisfied = true;
            if (null != password)
            {
                // Length counts UTF-16 code units, so a character outside the Basic Multilingual
                // Plane counts as 2; with Value 8, "abcdefghi" (9) fails.
                isSatisfied = password.Length <= Value;
            }
            return isSatisfied;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class MinChangedCharactersByPositionRule : PasswordIntRule
    {
        public const string RuleName = "MinChangedCharactersByPosition";

        public MinChangedCharactersByPositionRule(string caption, int value)
            : base(caption, value)
        {
        }

        public MinChangedCharactersByPositionRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Has no algorithmic implementation
            return false;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class MinimumLengthRule : PasswordIntRule
    {
        public const string RuleName = "MinimumLength";

        public MinimumLengthRule()
        {
        }

        public MinimumLengthRule(string caption, int value)
            : base(caption, value)
        {
        }

        public override string Name
        {
            get { return RuleName; }
        }

        /// <summary>
        /// Unlike the maximum rule, a null password fails here, because the result starts false.
        /// </summary>
        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            bool isSatisfied = false;
            if (null != password)
            {
                // With Value 8, "abcdefgh" passes and "abcdefg" fails; the length is measured in
                // UTF-16 code units, as in MaximumLengthRule.
                isSatisfied = password.Length >= Value;
            }
            return isSatisfied;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class NonAlphaRule : PasswordIntRule
    {
        public const string RuleName = "NonAlpha";

        public NonAlphaRule(string caption, int value)
            : base(caption, value)
        {
        }

        public NonAlphaRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // NonAlpha is Digit plus Special plus Unicode, so "a1!" scores 2. Spaces are not
            // counted at all.
            return passwordDetails.NonAlpha >= Value;
        }
    }

    /// <summary>
    /// Value serves as the passphrase's minimum length, and every pattern in PatternRules must also
    /// match.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class PassphraseRule : PasswordIntRule
    {
        public const string RuleName = "Passphrase";

        /// <summary>
        /// A public field serialized with the rule, holding regular expression pattern strings.
        /// </summary>
        [DataMember]
        public List<string> PatternRules;

        public PassphraseRule()
        {
        }

        public PassphraseRule(string caption, int minLength, List<string> patternRules)
            : base(caption, minLength)
        {
            PatternRules = patternRules;
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Length is checked first, so the patterns are compiled only for passwords that are
            // long enough. Each pattern may match anywhere unless it is anchored, and All returns
            // true for an empty list. With Value 12 and patterns "\s" and "[A-Z]", "Correct horse"
            // (13 units, with a space and a capital) passes.
            if (password.Length >= Value)
            {
                return PatternRules.Select(rule => new Regex(rule))
                    .Select(regex => regex.Match(password))
                    .All(match => match.Success);
            }
            return false;
        }
    }

    public class PasswordDetails
    {
        /// <summary>
        /// A single pass over the password fills every count and flag. For example, "Ab1 !" gives
        /// Upper 1, Lower 1, Digit 1, Special 1, with the space uncounted, and
        /// ConsecutiveCharacters 0.
        /// </summary>
        public PasswordDetails(string password)
        {
            // Counts the matching adjacent pairs in the current run; adding one when the run ends
            // turns pairs into characters.
            int consecutiveLength = 0;
            Length = password.Length;
            for (int charIndex = 0; charIndex < password.Length; charIndex++)
            {
                // Categories are read per UTF-16 index, so a surrogate pair is classified through
                // the overload that takes the string and an index. Its low half reads as Surrogate
                // and is not counted again.
                System.Globalization.UnicodeCategory category = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(password, charIndex);
                // Only DecimalDigitNumber counts as a digit; other number categories, such as
                // superscript digits (OtherNumber), fall through to Special.
                if (category == System.Globalization.UnicodeCategory.DecimalDigitNumber)
                {
                    Digit++;
                    // A one-character password "5" sets both DigitFirst and DigitLast.
                    if (charIndex == 0)
                    {
                        DigitFirst = true;
                    }

                    if (charIndex == password.Length - 1)
                    {
                        DigitLast = true;
                    }
                }
                else
                {
                    if (category == System.Globalization.UnicodeCategory.UppercaseLetter)
                    {
                        Upper++;
                    }
                    else
                    {
                        if (category == System.Globalization.UnicodeCategory.LowercaseLetter)
                        {
                            Lower++;
                        }
                        else
                        {
                            // OtherLetter covers uncased letters such as CJK ideographs, which go
                            // to Unicode rather than Upper or Lower.
                            if (category == System.Globalization.UnicodeCategory.OtherLetter)
                            {
                                Unicode++;
                            }
                            else
                            {
                                // Spaces and the low halves of surrogate pairs are the only
                                // characters that are not counted in any group. Punctuation,
                                // symbols, marks and letter categories such as TitlecaseLetter or
                                // ModifierLetter all fall into Special.
                                if (category != System.Globalization.UnicodeCategory.SpaceSeparator && category != System.Globalization.UnicodeCategory.Surrogate)
                                {
                                    Special++;
                                }
                            }
                        }
                    }
                }
                // Consecutive characters
                if (charIndex + 1 < password.Length && password[charIndex] == password[charIndex + 1])
                {
                    // The comparison is an exact code-unit match, so "aA" is not a run.
                    consecutiveLength++;
                }
                else
                {
                    // The last index always lands in this branch, because there is no next
                    // character, so a run that reaches the end of the string is still recorded.
                    // For "aabbbc", the runs close at 2 and then at 3, and the maximum is 3.
                    if (consecutiveLength > 0)
                    {
                        consecutiveLength++;
                        if (consecutiveLength > ConsecutiveCharacters)
                        {
                            ConsecutiveCharacters = consecutiveLength;
                        }

                        consecutiveLength = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Counted in UTF-16 code units, the same measure the length rules use.
        /// </summary>
        public int Length { get; private set; }

        public int Upper { get; private set; }

        public int Lower { get; private set; }

        /// <summary>
        /// Excludes Unicode (OtherLetter), so Alpha plus NonAlpha can be less than Length; for "a
        /// b", Length is 3, Alpha 2 and NonAlpha 0.
        /// </summary>
        public int Alpha
        {
            get { return Upper + Lower; }
        }

        public int Digit { get; private set; }

        public int Special { get; private set; }

        public int Unicode { get; private set; }

        public int NonAlpha
        {
            get { return Digit + Special + Unicode; }
        }

        /// <summary>
        /// The length of the longest run of identical adjacent characters, or 0 when nothing
        /// repeats; it is never 1.
        /// </summary>
        public int ConsecutiveCharacters { get; private set; }

        public bool DigitFirst { get; private set; }

        public bool DigitLast { get; private set; }
    }

    /// <summary>
    /// Adds one integer threshold whose meaning depends on the subclass: a minimum count for the
    /// group rules, an inclusive bound for the length rules, and a strict upper bound for
    /// ConsecutiveRule.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public abstract class PasswordIntRule : PasswordRuleBase
    {
        protected PasswordIntRule(string caption, int value)
            : base(caption)
        {
            Value = value;
        }

        protected PasswordIntRule()
        {
        }

        [DataMember]
        public int Value { get; set; }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public abstract class PasswordRuleBase
    {
        /// <summary>
        /// This and _lastPassword form the IsSatisfied cache. They are not DataMembers, so the
        /// cache is not serialized.
        /// </summary>
        private bool? _isSatisfied;

        private string _lastPassword;

        protected PasswordRuleBase()
        {
        }

        protected PasswordRuleBase(string caption)
        {
            Caption = caption;
        }

        [DataMember]
        public string Caption { get; set; }

        /// <summary>
        /// Used as the dictionary key in both EffectivePasswordPolicy and CompositeRule, so it has
        /// to return the same value for every instance of a type.
        /// </summary>
        public abstract string Name { get; }
        public abstract bool GetIsSatisfied(string password, PasswordDetails passwordDetails, UserNameDetails userNameDetails);

        /// <summary>
        /// Recomputes only when the password string differs from the last one seen or nothing is
        /// cached yet; the comparison is by string value, and a null password is handled like any
        /// other. The cache key is the password alone, so a repeat call with the same password but
        /// different details returns the earlier result.
        /// </summary>
        public bool IsSatisfied(string password, PasswordDetails passwordStats, UserNameDetails userNameDetails)
        {
            if ((_lastPassword != password) || !_isSatisfied.HasValue)
            {
                _isSatisfied = GetIsSatisfied(password, passwordStats, userNameDetails);
                _lastPassword = password;
            }
            return _isSatisfied.Value;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class RegexRule : PasswordRuleBase
    {
        public const string RuleName = "Regex";

        public RegexRule(string caption, string pattern)
            : base(caption)
        {
            Pattern = pattern;
        }

        public RegexRule()
        {
        }

        [DataMember]
        public string Pattern { get; set; }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // The pattern is compiled on every evaluation and may match anywhere in the password
            // unless it is anchored; for example, "\d" matches "abc1". The cache in IsSatisfied
            // skips this for a repeated password.
            var match = new Regex(Pattern).Match(password);
            return match.Success;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class SpecialRule : PasswordIntRule
    {
        public const string RuleName = "Special";

        public SpecialRule(string caption, int value)
            : base(caption, value)
        {
        }

        public SpecialRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Special takes punctuation, symbols, marks, non-decimal numbers and the letter
            // categories not counted elsewhere; "a!b?" gives 2.
            return passwordDetails.Special >= Value;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class StartingDigitRule : PasswordRuleBase
    {
        public const string RuleName = "DisallowStartingDigit";

        public StartingDigitRule(string caption)
            : base(caption)
        {
        }

        public StartingDigitRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Depends only on DigitFirst, so an empty password passes, and a one-digit password
            // such as "5" fails.
            return !passwordDetails.DigitFirst;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class UnicodeRule : PasswordIntRule
    {
        public const string RuleName = "Unicode";

        public UnicodeRule(string caption, int value)
            : base(caption, value)
        {
        }

        public UnicodeRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Counts OtherLetter characters only; cased letters from any script go to Upper or
            // Lower instead.
            return passwordDetails.Unicode >= Value;
        }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/SPR")]
    public class UpperCaseRule : PasswordIntRule
    {
        public const string RuleName = "Upper";

        public UpperCaseRule(string caption, int value)
            : base(caption, value)
        {
        }

        public UpperCaseRule()
        {
            
        }

        public override string Name
        {
            get { return RuleName; }
        }

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails,
                                            UserNameDetails userNameDetails)
        {
            // Counts only the UppercaseLetter category; "ABc" gives 2, so Value 2 passes and Value
            // 3 fails.
            return passwordDetails.Upper >= Value;
        }
    }
}
