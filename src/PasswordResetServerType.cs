namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// The resolver's JSON carries these as numbers.
    /// </summary>
    public enum PasswordResetServerType
    {
        NotFound = 0,
        None = 1,
        Spr = 2,
        BrowserBased = 3
    }
}
