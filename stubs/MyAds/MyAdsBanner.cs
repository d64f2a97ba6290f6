// Stand-in for the MyAds house-ad banner (an ad service: plain stand-in). It is the fallback that
// the page shows when no ad loads, so it starts hidden.
using Xamarin.Forms;

namespace MyAds
{
    public class MyAdsBanner : ContentView
    {
        public MyAdsBanner()
        {
            IsVisible = false;
        }
    }
}
