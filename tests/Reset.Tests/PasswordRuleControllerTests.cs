/*
 * Tests how PasswordRuleController splits a policy into plain and composite rules, filters them by
 * the chosen setting and updates each rule's state when a password is tried. Policy always builds
 * the same set: minimum length 8, the composite group, a dictionary rule and a passphrase rule
 * with a whitespace pattern. Tests differ only in the composite's value and the filter. States
 * renders a rule list as Name=State pairs, so a whole list can be compared in one line.
 */
using System.Collections.Generic;
using System.Linq;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    public class PasswordRuleControllerTests
    {
        /// <summary>
        /// Four children, each needing one character. The value is how many children must pass, so
        /// the default 3 means any three of the four groups.
        /// </summary>
        internal static CompositeRule ThreeOfFour(int value = 3) => new CompositeRule("groups", value)
        {
            UpperCaseRule = new UpperCaseRule("upper", 1),
            LowerCaseRule = new LowerCaseRule("lower", 1),
            DigitRule = new DigitRule("digit", 1),
            SpecialRule = new SpecialRule("special", 1),
        };

        private static EffectivePasswordPolicy Policy(CompositeRule composite)
        {
            var policy = new EffectivePasswordPolicy { UserNameDetails = new UserNameDetails() };
            policy.SetRule(new MinimumLengthRule("length", 8));
            policy.SetRule(composite);
            policy.SetRule(new DictionaryRule { Caption = "dictionary" }); // fails on the client, judged by the server
            policy.SetRule(new PassphraseRule("passphrase", 20, new List<string> { @"\s" }));
            return policy;
        }

        private static string States(IEnumerable<ControlPasswordRule> rules)
            => string.Join(" ", rules.Select(r => r.RuleName + "=" + r.RuleState));

        /// <summary>
        /// "Abcdefg1" passes three groups, which meets the value 3, and the unmet special group
        /// shows as Disabled. "abcdefg1" passes only two, so both unmet groups show NotOk.
        /// </summary>
        [Theory]
        [InlineData("Abcdefg1", true, "Upper=Ok Lower=Ok Digit=Ok Special=Disabled")]
        [InlineData("abcdefg1", false, "Upper=NotOk Lower=Ok Digit=Ok Special=NotOk")]
        public void CompositeGroupPassesWithValueOfItsChildren(string password, bool expected, string compositeStates)
        {
            var controller = new PasswordRuleController(Policy(ThreeOfFour()), PasswordRulesSetting.PasswordRules);

            Assert.Equal(expected, controller.TryNewPasswordForPolicies(password));
            Assert.True(controller.HasCompositeRule);
            Assert.Equal(compositeStates, States(controller.CompositeRules));
            // The dictionary rule stays Unknown either way. The passphrase rule is left out under
            // the PasswordRules filter.
            Assert.Equal("MinimumLength=Ok DictionaryFileName=Unknown", States(controller.PasswordRules));
        }

        [Fact]
        public void ShortPasswordFailsEvenWhenTheGroupPasses()
        {
            var controller = new PasswordRuleController(Policy(ThreeOfFour()), PasswordRulesSetting.PasswordRules);

            Assert.False(controller.TryNewPasswordForPolicies("Ab1"));
            // Index 0 is the minimum-length rule, which the states strings always list first.
            Assert.Equal(PasswordRuleState.NotOk, controller.PasswordRules[0].RuleState);
        }

        /// <summary>
        /// With value 4 every child is required. The controller drops the composite and lists its
        /// children among the plain rules, where a single missing group fails the password.
        /// </summary>
        [Fact]
        public void CompositeNeedingAllChildrenBecomesPlainRules()
        {
            var controller = new PasswordRuleController(Policy(ThreeOfFour(4)), PasswordRulesSetting.PasswordRules);

            Assert.False(controller.HasCompositeRule);
            Assert.Empty(controller.CompositeRules);
            Assert.False(controller.TryNewPasswordForPolicies("Abcdefg1"));
            Assert.Equal("MinimumLength=Ok Upper=Ok Lower=Ok Digit=Ok Special=NotOk DictionaryFileName=Unknown", States(controller.PasswordRules));
        }

        /// <summary>
        /// Under the Passphrase filter only the passphrase and dictionary rules remain. Since the
        /// dictionary rule stays Unknown, the result follows the passphrase rule alone.
        /// </summary>
        [Theory]
        [InlineData("correct horse battery staple", true, "DictionaryFileName=Unknown Passphrase=Ok")]
        [InlineData("Abcdefg1!", false, "DictionaryFileName=Unknown Passphrase=NotOk")]
        public void PassphraseFilterKeepsOnlyPassphraseAndServerRules(string password, bool expected, string states)
        {
            var controller = new PasswordRuleController(Policy(ThreeOfFour()), PasswordRulesSetting.Passphrase);

            Assert.Equal(expected, controller.TryNewPasswordForPolicies(password));
            Assert.Equal(states, States(controller.PasswordRules));
            Assert.Empty(controller.CompositeRules);
        }
    }
}
