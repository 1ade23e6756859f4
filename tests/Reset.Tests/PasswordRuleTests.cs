/*
 * Checks each password rule on its own through IsSatisfied. PasswordDetails is built from the same
 * password, and name details are empty unless a test supplies some. Count rules are created by
 * reflection from a type, a caption and a value, so every case in the first theory relies on that
 * two-argument constructor. The other theories cover the digit-position rules, the user-name
 * rules, pattern-based passphrases and composite groups.
 */
using System;
using System.Collections.Generic;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    public class PasswordRuleTests
    {
        private static bool Check(PasswordRuleBase rule, string password, UserNameDetails names = null)
            => rule.IsSatisfied(password, new PasswordDetails(password), names ?? new UserNameDetails());

        /// <summary>
        /// Each pair of cases sits on either side of the rule's value: length rules compare
        /// character counts and group rules count members of their group. ConsecutiveRule fails
        /// once the longest run of one character reaches the value; "aaabb" has a run of 3 against
        /// a value of 3.
        /// </summary>
        [Theory]
        [InlineData(typeof(MinimumLengthRule), 8, "abcdefgh", true)]
        [InlineData(typeof(MinimumLengthRule), 8, "abcdefg", false)]
        [InlineData(typeof(MaximumLengthRule), 4, "abcd", true)]
        [InlineData(typeof(MaximumLengthRule), 4, "abcde", false)]
        [InlineData(typeof(DigitRule), 2, "a1b2", true)]
        [InlineData(typeof(DigitRule), 2, "a1b", false)]
        [InlineData(typeof(UpperCaseRule), 2, "ABc", true)]
        [InlineData(typeof(UpperCaseRule), 2, "Abc", false)]
        [InlineData(typeof(LowerCaseRule), 2, "Abc", true)]
        [InlineData(typeof(LowerCaseRule), 2, "ABc", false)]
        [InlineData(typeof(SpecialRule), 1, "ab!", true)]
        [InlineData(typeof(SpecialRule), 1, "a b1", false)] // a space is in no group
        [InlineData(typeof(AlphaRule), 3, "aB1c", true)]
        [InlineData(typeof(AlphaRule), 3, "aB1中", false)] // other letters are not alpha
        [InlineData(typeof(NonAlphaRule), 3, "a1!中", true)]
        [InlineData(typeof(NonAlphaRule), 3, "a1! ", false)]
        [InlineData(typeof(UnicodeRule), 1, "ab中", true)]
        [InlineData(typeof(UnicodeRule), 1, "abé", false)] // é is a lower-case letter
        [InlineData(typeof(ConsecutiveRule), 3, "aabbc", true)]
        [InlineData(typeof(ConsecutiveRule), 3, "aaabb", false)] // the longest run counts
        [InlineData(typeof(ConsecutiveRule), 2, "abcc", false)]
        public void CountRulesCompareWithTheirValue(Type rule, int value, string password, bool expected)
        {
            // Every count rule is cast to PasswordRuleBase, so Check sees them all through the
            // same IsSatisfied call.
            Assert.Equal(expected, Check((PasswordRuleBase)Activator.CreateInstance(rule, "", value), password));
        }

        /// <summary>
        /// StartingDigitRule passes only when the password does not start with a digit, and
        /// EndingDigitRule only when it does not end with one, so "12" fails both.
        /// </summary>
        [Theory]
        [InlineData("1abc", false, true)]
        [InlineData("abc1", true, false)]
        [InlineData("ab1c", true, true)]
        [InlineData("12", false, false)]
        public void StartingAndEndingDigitRules(string password, bool startOk, bool endOk)
        {
            Assert.Equal(startOk, Check(new StartingDigitRule(""), password));
            Assert.Equal(endOk, Check(new EndingDigitRule(), password));
        }

        /// <summary>
        /// Matching ignores case, as the lower-case full surname and the upper-case account show.
        /// UserNameRule rejects a password containing a whole name word or the account.
        /// UserNamePartRule also rejects a fragment, so the second case passes the first rule and
        /// fails the second.
        /// </summary>
        [Theory]
        [InlineData("John Smith", null, "xsmith9", false, false)]
        [InlineData("John Smith", null, "Smi99!", true, false)]
        [InlineData("John Smith", null, "Blue42sky", true, true)]
        [InlineData("Jo Smith-Li", null, "jo.li", true, true)] // words under 3 letters are ignored
        [InlineData(null, "jsmith", "JSMITH1", false, false)]
        public void UserNameRulesRejectNamesAndNameParts(string displayName, string account, string password, bool nameOk, bool partOk)
        {
            var names = new UserNameDetails(displayName, account, null, null);

            Assert.Equal(nameOk, Check(new UserNameRule(""), password, names));
            Assert.Equal(partOk, Check(new UserNamePartRule(""), password, names));
        }

        [Theory]
        [InlineData("Correct horse battery", true)]
        [InlineData("correct horse battery", false)] // second pattern fails
        [InlineData("Correcthorsebattery1", false)] // first pattern fails
        [InlineData("A b c", false)] // too short
        public void PassphraseNeedsLengthAndEveryPattern(string password, bool expected)
        {
            // Every pattern must match and the length must reach 15. "Correct horse battery" has
            // 21 characters, three space-separated words and a capital letter.
            var rule = new PassphraseRule("", 15, new List<string> { @"(\w+\s+){2}\w+", "[A-Z]" });

            Assert.Equal(expected, Check(rule, password));
        }

        /// <summary>
        /// The same three-of-four composite: "Abc1" meets upper, lower and digit, while "abc1"
        /// meets only two groups.
        /// </summary>
        [Theory]
        [InlineData("Abc1", true)]
        [InlineData("abc1", false)]
        public void CompositeRuleNeedsValueChildren(string password, bool expected)
        {
            Assert.Equal(expected, Check(PasswordRuleControllerTests.ThreeOfFour(), password));
        }
    }
}
