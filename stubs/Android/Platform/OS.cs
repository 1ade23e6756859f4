// Stand-in for the Android platform: Android.OS, Android.Runtime, Android.Util, Android.Net and the
// platform's Android.Resource, with only what the app uses. Written from the app's callers.
using System;
using StandIn.Device;

namespace Android
{
    public sealed class Resource
    {
        public static class Id
        {
            // android.R.id.home: the action bar's home button.
            public const int Home = 16908332;
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Honeycomb = 11,
        VanillaIceCream = 35,
    }

    public class Build
    {
        public static class VERSION
        {
            // What an Android 15 phone reports.
            public static string Release => "15";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.VanillaIceCream;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }

    /// <summary>Writes to the device's logcat file, never to the screen.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => LogCat.Write('D', tag, msg);
        public static int Error(string tag, string msg) => LogCat.Write('E', tag, msg);
    }
}

namespace Android.Net
{
    public abstract class Uri
    {
        public static Uri Parse(string uriString)
        {
            return new StringUri(uriString);
        }

        private sealed class StringUri : Uri
        {
            private readonly string _value;

            public StringUri(string value)
            {
                _value = value;
            }

            public override string ToString()
            {
                return _value;
            }
        }
    }
}
