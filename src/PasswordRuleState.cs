namespace Caltafen.uReset.Mobile.Reset
{
    public enum PasswordRuleState
    {
        Unknown,
        Disabled,
        Ok,
        NotOk,
        /// <summary>
        /// A rule the server checked and accepted; shown as Ok.
        /// </summary>
        Satisfied = Ok,
        /// <summary>
        /// A rule the server checked and rejected; shown as NotOk.
        /// </summary>
        Unsatisfied = NotOk
    }
}
