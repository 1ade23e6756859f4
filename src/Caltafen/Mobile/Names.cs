using System.Diagnostics;

namespace Caltafen.Mobile
{
    [DebuggerNonUserCode]
    public static class Names
    {
        public const string CompanyName = "Caltafen Software";
        public const string Copyright = "Copyright © Caltafen Software";
        public const string ProductName = "Caltafen Authentication";
    }
}
