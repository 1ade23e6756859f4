/*
 * Opens a Uri in a browser through an interface the host supplies.
 */
using System;

namespace Caltafen.uReset.Mobile.Reset
{
    public interface IBrowserLauncher
    {
        void LaunchBrowser(Uri url);
    }
}
