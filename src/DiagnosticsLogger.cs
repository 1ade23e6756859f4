/*
 * Writes the current culture, UI culture, operating system version and runtime version to the
 * trace log. Before that, it rejects a null assembly argument with ArgumentNullException.
 */
using System;
using System.Reflection;
using System.Globalization;

namespace Caltafen.uReset.Mobile.Reset
{
    static class DiagnosticsLogger
    {
        public static void LogDiagnosticsInfo(Assembly callingAssembly)
        {
            if (callingAssembly == null)
            {
                throw new ArgumentNullException("callingAssembly");
            }

            Tracer.Log("CurrentCulture: '{0}'", CultureInfo.CurrentCulture.Name);
            Tracer.Log("CurrentUICulture: '{0}'", CultureInfo.CurrentUICulture.Name);
            Tracer.Log("Operating System: '{0}'", Environment.OSVersion.Version.ToString());
            Tracer.Log(".Net version: '{0}'", Environment.Version.ToString());
        }
    }
}
