namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    public enum PasswordRulesSetting
    {
        PasswordRules,
        Passphrase,
        Both,
        /// <summary>
        /// The passphrase page's filter is the Passphrase setting itself.
        /// </summary>
        FilterPassPhrasePolicy = Passphrase
    }
}
