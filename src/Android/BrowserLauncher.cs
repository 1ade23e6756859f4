/*
 * Opens a URL in whichever app handles viewing it: the .NET Uri is turned to a string, parsed as
 * an Android Uri and sent in a view intent started from the provider's context, read afresh at
 * each call.
 */
using System;
using Caltafen.uReset;
using Android.Content;
using Android.Net;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public class BrowserLauncher : IBrowserLauncher
    {
        private readonly IContextProvider _contextProvider;

        public BrowserLauncher(IContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }

        public void LaunchBrowser(System.Uri url)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url.ToString()));
            _contextProvider.CurrentContext.StartActivity(intent);
        }
    }
}
