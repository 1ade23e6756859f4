namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// Stores, reads back and removes the ResetSession.
    /// </summary>
    public interface ISessionPersister
    {
        ResetSession Load();
        void Save(ResetSession data);
        void Delete();
    }
}
