/*
 * Formats a value as text for logging at a level; the generic form is contravariant in T.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public interface ITypeLogger
    {
        string ToString(object value, int logLevel);
    }

    public interface ITypeLogger<in T>
    {
        string ToString(T value, int logLevel);
    }
}
