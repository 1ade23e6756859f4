/*
 * Holds the outcome of several password policy checks as serializable flags, one per check, plus
 * the caption of the dictionary rule. It has no logic of its own.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = Constants.ServiceNameSpace)]
    public class CaltafenPasswordPolicyErrorInfo
    {
        /// <summary>
        /// Leaves every flag false and the caption null when used.
        /// </summary>
        public CaltafenPasswordPolicyErrorInfo()
        {
        }

        public CaltafenPasswordPolicyErrorInfo(
            bool dictionaryOk,
            string dictionaryRuleCaption,
            bool historyOk,
            bool incrementalOk,
            bool minChangedCharactersByPositionOk,
            bool maxCommonSubStringInCurrentOk)
        {
            DictionaryOk = dictionaryOk;
            DictionaryRuleCaption = dictionaryRuleCaption;
            HistoryOk = historyOk;
            IncrementalOk = incrementalOk;
            MinChangedCharactersByPositionOk = minChangedCharactersByPositionOk;
            MaxCommonSubStringInCurrentOk = maxCommonSubStringInCurrentOk;
        }

        /// <summary>
        /// Each DataMember property is part of the contract in Constants.ServiceNameSpace, so
        /// renaming one changes the serialized form.
        /// </summary>
        [DataMember]
        public bool DictionaryOk { get; set; }

        [DataMember]
        public string DictionaryRuleCaption { get; set; }

        [DataMember]
        public bool HistoryOk { get; set; }

        [DataMember]
        public bool IncrementalOk { get; set; }

        [DataMember]
        public bool MinChangedCharactersByPositionOk { get; set; }

        [DataMember]
        public bool MaxCommonSubStringInCurrentOk { get; set; }
    }
}
