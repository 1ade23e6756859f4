// Stand-in for the Android platform: starts the device with the app beside it, e.g.
//   dotnet run --project stubs/Android/Device < commands.txt
namespace StandIn.Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return DeviceHost.Run(args);
        }
    }
}
