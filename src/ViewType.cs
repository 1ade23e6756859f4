namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// The app's pages, one view model and one screen each.
    /// </summary>
    public enum ViewType
    {
        Introduction,
        InitialConfiguration,
        Login,
        ValidationCode,
        Questions,
        ResetOrUnlock,
        PassphraseOrRules,
        ResetWithRules,
        ResetWithPassphrase,
        ResetCompleted,
        UnlockCompleted,
        Settings,
        LogScreen
    }
}
