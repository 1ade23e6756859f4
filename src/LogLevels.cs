namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// A message of a level is written when the configured int level is at least its number.
    /// </summary>
    public enum LogLevels
    {
        Normal = 1,
        Verbose = 2
    }
}
