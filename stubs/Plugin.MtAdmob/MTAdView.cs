// Stand-in for Plugin.MtAdmob's ad view (an ad service: plain stand-in). No ad network is reached
// here, so once the view is placed on a page it reports AdsFailedToLoad, from the UI loop.
using System;
using MarcTron.Plugin.Extra;
using Xamarin.Forms;

namespace MarcTron.Plugin.Controls
{
    public class MTAdView : View
    {
        public event EventHandler<MTEventArgs> AdsFailedToLoad;
        public event EventHandler AdsLoaded;

        public string AdsId { get; set; }
        public bool AutoSize { get; set; }
        public int AdSize { get; set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null)
                Device.BeginInvokeOnMainThread(() => AdsFailedToLoad?.Invoke(this, new MTEventArgs()));
        }
    }
}

namespace MarcTron.Plugin.Extra
{
    public class MTEventArgs : EventArgs
    {
    }
}
