/*
 * Breaks a user's account, given, sur and display names into upper-cased words and three-character
 * fragments that password rules test against. Names yields the non-empty names in a fixed order.
 * GetNameWords splits each one on the delimiters and keeps words of at least PartLength
 * characters. GetWordParts then slides a window over each word. Both lists are built on first read
 * and cached, so changing a name property afterwards does not refresh them.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = Constants.ServiceNameSpace)]
    public class UserNameDetails
    {
        /// <summary>
        /// Serves both as the minimum word length and as the fragment length.
        /// </summary>
        private const int PartLength = 3;

        /// <summary>
        /// Static, because data contract deserialization skips instance field initializers.
        /// </summary>
        private static readonly char[] NameDelimiters = { ' ', '.', ',', '-' , '_', '/' };

        public UserNameDetails()
        {
        }

        public UserNameDetails(string displayName, string accountName, string surName, string givenName)
        {
            DisplayName = displayName;
            AccountName = accountName;
            SurName = surName;
            GivenName = givenName;
        }

        [DataMember]
        public string AccountName { get; set; }

        [DataMember]
        public string GivenName { get; set; }

        [DataMember]
        public string SurName { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Not data members, so they stay null until first read, including after deserialization.
        /// </summary>
        private List<string> _userNameWordParts;
        
        private List<string> _userNameWords;

        /// <summary>
        /// Example: DisplayName "Jo Ann-Smith" splits into Jo, Ann and Smith. Jo is dropped as
        /// shorter than 3, leaving ANN and SMITH.
        /// </summary>
        public List<string> UserNameWords => _userNameWords ?? (_userNameWords = GetAllNameWords().ToList());

        public List<string> UserNameWordParts => _userNameWordParts ?? (_userNameWordParts = GetAllNameWordParts().ToList());

        /// <summary>
        /// The order is account, given, sur, display. Null or empty names are skipped, so Split is
        /// never called on null.
        /// </summary>
        private IEnumerable<string> Names
        {
            get
            {
                if (!string.IsNullOrEmpty(AccountName))
                {
                    yield return AccountName;
                }

                if (!string.IsNullOrEmpty(GivenName))
                {
                    yield return GivenName;
                }

                if (!string.IsNullOrEmpty(SurName))
                {
                    yield return SurName;
                }

                if (!string.IsNullOrEmpty(DisplayName))
                {
                    yield return DisplayName;
                }
            }
        }

        private IEnumerable<string> GetNameWords(string name)
        {
            // Upper-casing with the invariant culture keeps the words the same whatever the device
            // language.
            return name.Split(NameDelimiters, StringSplitOptions.RemoveEmptyEntries)
                .Where(namePart => namePart.Length >= PartLength).Select(namePart => namePart.ToUpperInvariant());
        }

        private static IEnumerable<string> GetWordParts(string word)
        {
            // A word of length n yields n-2 fragments, for example SMITH gives SMI, MIT and ITH.
            // Words are never shorter than PartLength here, so at least one fragment is produced.
            for (var i = 0; i <= word.Length - PartLength; i++)
            {
                yield return word.Substring(i, PartLength);
            }
        }

        private IEnumerable<string> GetAllNameWords()
        {
            return Names.SelectMany(GetNameWords).Distinct();
        }

        private IEnumerable<string> GetAllNameWordParts()
        {
            // Distinct drops fragments repeated across words, such as when the account name also
            // appears in the display name.
            return GetAllNameWords().SelectMany(GetWordParts).Distinct();
        }
    }
}
