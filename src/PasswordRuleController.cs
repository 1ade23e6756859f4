/*
 * Turns a password policy into per-rule display states and re-evaluates them against each
 * candidate password. The constructor picks passphrase or password rules and sorts them into
 * PasswordRules and CompositeRules. It then evaluates an empty password so every rule starts with
 * a state. Rules named in the server-side set are never checked locally and always read Unknown.
 * TryNewPasswordForPolicies writes every RuleState and reports whether none is NotOk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset
{
    public class PasswordRuleController
    {
        private readonly EffectivePasswordPolicy _passwordPolicy;
        /// <summary>
        /// Used only as a set of rule names; the values are never read.
        /// </summary>
        private readonly Dictionary<string, string> _serverSideRuleNames = new Dictionary<string, string>
        {
            { "DictionaryFileName", null},
            { "PasswordHistory", null},
            { "DisallowIncremental", null},
            { "MinChangedCharactersByPosition", null},
            { "MaxCommonSubStringInCurrent", null }
        };

        public PasswordRuleController(EffectivePasswordPolicy passwordPolicy, PasswordRulesSetting filterRules)
        {
            PasswordRules = new List<ControlPasswordRule>();
            CompositeRules = new List<ControlPasswordRule>();

            _passwordPolicy = passwordPolicy;
            if (filterRules == PasswordRulesSetting.FilterPassPhrasePolicy)
            {
                SetupPassphraseRules(passwordPolicy);
            }
            else
            {
                SetupPasswordRules(passwordPolicy);
            }

            // Evaluating the empty string sets the starting states, so client-side rules that an
            // empty password fails begin as NotOk rather than Unknown or Disabled.
            TryNewPasswordForPolicies(string.Empty);
        }

        public bool HasCompositeRule { get; private set; }
        public List<ControlPasswordRule> PasswordRules { get; private set; }
        public List<ControlPasswordRule> CompositeRules { get; private set; }

        private void SetupPassphraseRules(EffectivePasswordPolicy passwordPolicy)
        {
            foreach (var rule in passwordPolicy.Rules)
            {
                var isOnServerRule = _serverSideRuleNames.ContainsKey(rule.Name);

                // In passphrase mode, only server-side rules and the rule named Passphrase, in any
                // letter case, are kept; every other rule is dropped.
                if (!isOnServerRule && !string.Equals(rule.Name, "Passphrase",
                    StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                PasswordRules.Add(new ControlPasswordRule(PasswordRuleState.Unknown, rule, isOnServerRule));
            }
        }

        private void SetupPasswordRules(EffectivePasswordPolicy passwordPolicy)
        {
            foreach (var rule in passwordPolicy.Rules)
            {
                var compositeRule = rule as CompositeRule;
                if (compositeRule != null)
                {
                    var compositeChildRules = compositeRule.ChildRules.Select(r => new ControlPasswordRule(PasswordRuleState.Disabled, r, false));
                    // Children of a composite that needs all of them behave like ordinary rules
                    // and join PasswordRules. Otherwise they go to CompositeRules, where the
                    // policy's CompositeRule decides whether their failures count.
                    if (compositeRule.RequireAllChildren)
                    {
                        PasswordRules.AddRange(compositeChildRules);
                        continue;
                    }

                    HasCompositeRule = true;
                    CompositeRules.AddRange(compositeChildRules);

                    continue;
                }
                if (string.Equals(rule.Name, "Passphrase",
                    StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var isOnServerRule = _serverSideRuleNames.ContainsKey(rule.Name);
                PasswordRules.Add(new ControlPasswordRule(PasswordRuleState.Unknown, rule, isOnServerRule));
            }
        }

        public bool TryNewPasswordForPolicies(string password)
        {
            password = password ?? string.Empty;
            // One PasswordDetails is built and shared by every rule check for this password.
            var pwdDetails = new PasswordDetails(password);
            foreach (var controlPasswordRule in PasswordRules.Where(r => !r.IsServerSide))
            {
                controlPasswordRule.RuleState = controlPasswordRule.PasswordRule
                    .IsSatisfied(password, pwdDetails, _passwordPolicy.UserNameDetails)
                    ? PasswordRuleState.Ok
                    : PasswordRuleState.NotOk;
            }

            if (HasCompositeRule)
            {
                foreach (var controlPasswordRule in CompositeRules)
                {
                    controlPasswordRule.RuleState = controlPasswordRule.PasswordRule
                        .IsSatisfied(password, pwdDetails, _passwordPolicy.UserNameDetails)
                        ? PasswordRuleState.Ok
                        : PasswordRuleState.NotOk;
                }

                // Example: children A and B pass and C fails. If the policy's CompositeRule
                // accepts the password, C turns Disabled and no longer blocks; otherwise C stays
                // NotOk and the method returns false.
                if (_passwordPolicy.CompositeRule.IsSatisfied(password, pwdDetails, _passwordPolicy.UserNameDetails))
                {
                    foreach (var controlPasswordRule in CompositeRules.Where(controlPasswordRule => controlPasswordRule.RuleState == PasswordRuleState.NotOk))
                    {
                        controlPasswordRule.RuleState = PasswordRuleState.Disabled;
                    }
                }
            }

            // Server-side rules are reset to Unknown after the local passes, so they never affect
            // the returned value.
            foreach (var controlPasswordRule in PasswordRules.Where(r => r.IsServerSide))
            {
                controlPasswordRule.RuleState = PasswordRuleState.Unknown;
            }

            // Both lists must be free of NotOk; the Unknown and Disabled states both pass.
            return PasswordRules.All(r => r.RuleState != PasswordRuleState.NotOk) && CompositeRules.All(r => r.RuleState != PasswordRuleState.NotOk);
        }
    }
}
