// Stand-in for the password reset server and the e-mail resolver service: builds a user's password
// policy from the app's entity rule classes and checks a new password against it, computing the
// rules the app leaves to the server.
namespace ResetServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Numerics;
    using System.Text.RegularExpressions;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    public static class Passwords
    {
        /// <summary>
        /// The rules the app does not evaluate (see its PasswordRuleController).
        /// </summary>
        private static readonly HashSet<string> ServerSideRuleNames = new HashSet<string>
        {
            DictionaryRule.RuleName,
            HistoryRule.RuleName,
            IncrementalRule.RuleName,
            MinChangedCharactersByPositionRule.RuleName,
            MaxCommonSubStringInCurrentRule.RuleName
        };

        public static UserNameDetails GetUserNameDetails(UserRecord user)
        {
            return new UserNameDetails(user.DisplayName, user.AccountName, user.SurName, user.GivenName);
        }

        public static EffectivePasswordPolicy BuildPolicy(UserRecord user)
        {
            var policy = new EffectivePasswordPolicy
            {
                RulesSetting = user.Policy.RulesSetting,
                UserNameDetails = GetUserNameDetails(user)
            };
            foreach (var record in user.Policy.Rules)
            {
                policy.SetRule(BuildRule(record));
            }

            return policy;
        }

        private static PasswordRuleBase BuildRule(RuleRecord record)
        {
            PasswordRuleBase rule = record.Name switch
            {
                AlphaRule.RuleName => new AlphaRule(),
                ConsecutiveRule.RuleName => new ConsecutiveRule(),
                DictionaryRule.RuleName => new DictionaryRule(),
                DigitRule.RuleName => new DigitRule(),
                EndingDigitRule.RuleName => new EndingDigitRule(),
                HistoryRule.RuleName => new HistoryRule(),
                IncrementalRule.RuleName => new IncrementalRule(),
                LowerCaseRule.RuleName => new LowerCaseRule(),
                MaxCommonSubStringInCurrentRule.RuleName => new MaxCommonSubStringInCurrentRule(),
                MaximumLengthRule.RuleName => new MaximumLengthRule(),
                MinChangedCharactersByPositionRule.RuleName => new MinChangedCharactersByPositionRule(),
                MinimumLengthRule.RuleName => new MinimumLengthRule(),
                NonAlphaRule.RuleName => new NonAlphaRule(),
                SpecialRule.RuleName => new SpecialRule(),
                StartingDigitRule.RuleName => new StartingDigitRule(),
                UnicodeRule.RuleName => new UnicodeRule(),
                UpperCaseRule.RuleName => new UpperCaseRule(),
                UserNameRule.RuleName => new UserNameRule(),
                UserNamePartRule.RuleName => new UserNamePartRule(),
                RegexRule.RuleName => new RegexRule { Pattern = record.Pattern },
                PassphraseRule.RuleName => new PassphraseRule { PatternRules = record.Patterns ?? new List<string>() },
                CompositeRule.RuleName => new CompositeRule
                {
                    Value = record.Value,
                    RuleDictionary = (record.Groups ?? new List<RuleRecord>()).Select(BuildRule).Cast<PasswordIntRule>().ToDictionary(group => group.Name)
                },
                _ => throw new InvalidDataException("Unknown password rule '" + record.Name + "'.")
            };
            rule.Caption = record.Caption;
            if (rule is PasswordIntRule intRule)
            {
                intRule.Value = record.Value;
            }

            return rule;
        }

        /// <summary>
        /// The rules the app evaluates itself: all but Passphrase for PasswordRules, Passphrase
        /// alone for Passphrase, and either of the two for Both.
        /// </summary>
        public static bool SatisfiesDeviceRules(EffectivePasswordPolicy policy, string password)
        {
            var details = new PasswordDetails(password);
            var names = policy.UserNameDetails;
            var deviceRules = policy.Rules.Where(rule => !ServerSideRuleNames.Contains(rule.Name)).ToList();
            var rulesOk = policy.RulesSetting != PasswordRulesSetting.Passphrase
                && deviceRules.Where(rule => rule.Name != PassphraseRule.RuleName).All(rule => rule.IsSatisfied(password, details, names));
            var passphraseOk = policy.RulesSetting != PasswordRulesSetting.PasswordRules
                && policy.PassphraseRule != null
                && policy.PassphraseRule.IsSatisfied(password, details, names);
            return rulesOk || passphraseOk;
        }

        /// <summary>
        /// Null when every server-side rule of the policy holds, else one flag per rule (true for
        /// rules the policy does not have).
        /// </summary>
        public static CaltafenPasswordPolicyErrorInfo CheckServerRules(EffectivePasswordPolicy policy, UserRecord user, string password)
        {
            var current = user.Password ?? string.Empty;

            var historyOk = true;
            if (policy.HistoryRule is PasswordIntRule history)
            {
                historyOk = !new[] { current }.Concat(user.History).Take(history.Value).Contains(password);
            }

            var dictionaryOk = policy.DictionaryRule == null
                || !user.Policy.Words.Any(word => word.Length > 0 && password.Contains(word, StringComparison.OrdinalIgnoreCase));

            var incrementalOk = policy.IncrementalRule == null || !IsCountedUp(current, password);

            var changedOk = true;
            if (policy.MinChangedCharactersByPositionRule is PasswordIntRule minChanged)
            {
                changedOk = CountChangedPositions(current, password) >= minChanged.Value;
            }

            var commonOk = true;
            if (policy.MaxCommonSubStringInCurrentRule is PasswordIntRule maxCommon)
            {
                commonOk = LongestCommonSubstring(current.ToUpperInvariant(), password.ToUpperInvariant()) <= maxCommon.Value;
            }

            if (historyOk && dictionaryOk && incrementalOk && changedOk && commonOk)
            {
                return null;
            }

            return new CaltafenPasswordPolicyErrorInfo(dictionaryOk, policy.DictionaryRule?.Caption, historyOk, incrementalOk, changedOk, commonOk);
        }

        /// <summary>
        /// True when the candidate is the current password with one of its numbers counted up,
        /// e.g. "Summer2024!" after "Summer2023!".
        /// </summary>
        private static bool IsCountedUp(string current, string candidate)
        {
            var oldParts = Regex.Split(current, "([0-9]+)");
            var newParts = Regex.Split(candidate, "([0-9]+)");
            if (oldParts.Length != newParts.Length)
            {
                return false;
            }

            var countedUp = false;
            for (var i = 0; i < oldParts.Length; i++)
            {
                if (oldParts[i] == newParts[i])
                {
                    continue;
                }

                // Odd parts are the numbers; any other change, or a second changed number, is not
                // a count up.
                if (i % 2 == 0 || countedUp || BigInteger.Parse(newParts[i]) <= BigInteger.Parse(oldParts[i]))
                {
                    return false;
                }

                countedUp = true;
            }

            return countedUp;
        }

        private static int CountChangedPositions(string current, string candidate)
        {
            var changed = Math.Abs(current.Length - candidate.Length);
            for (var i = 0; i < Math.Min(current.Length, candidate.Length); i++)
            {
                if (current[i] != candidate[i])
                {
                    changed++;
                }
            }

            return changed;
        }

        private static int LongestCommonSubstring(string first, string second)
        {
            var longest = 0;
            var previous = new int[second.Length + 1];
            for (var i = 1; i <= first.Length; i++)
            {
                var row = new int[second.Length + 1];
                for (var j = 1; j <= second.Length; j++)
                {
                    if (first[i - 1] == second[j - 1])
                    {
                        row[j] = previous[j - 1] + 1;
                        longest = Math.Max(longest, row[j]);
                    }
                }

                previous = row;
            }

            return longest;
        }
    }
}
