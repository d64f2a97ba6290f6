/*
 * Binds the page to a new MainViewModel, sends each touch on grid grd to it, and flashes
 * gridVSwing whenever it raises DoVSwingAnimation. The fallback banner shows only when ads fail to
 * load.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

using TouchTracking;
using TorneVik;
using Xamarin.Essentials;

namespace TorneVik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        MainViewModel mvm;

        public MainPage()
        {
            InitializeComponent();

            mvm = new MainViewModel();
            BindingContext = mvm;

            TouchHandling();
            
            // A zero-length fade snaps opacity to 1.0 first, so each flash starts from full before
            // easing down to 0.2 over 1000 ms.
            mvm.DoVSwingAnimation += async (s, e) => {  await gridVSwing.FadeTo(1.0, 0); 
                                                        await gridVSwing.FadeTo(0.2, 1000, Easing.SinOut);};
        }

        void MTAdView_AdsFailedToLoad(System.Object sender, MarcTron.Plugin.Extra.MTEventArgs e)
        {
            myBanner.IsVisible = true;
        }

        void MTAdView_AdsLoaded(System.Object sender, System.EventArgs e)
        {
            myBanner.IsVisible = false;
        }

        /***** Touch *****/
        void TouchHandling()
        {
            TouchEffect touchEffect = new TouchEffect();

            void OnTouchEffectAction(object sender, TouchActionEventArgs args)
            {
                mvm.TouchEvent(args);
            }

            touchEffect.TouchAction += OnTouchEffectAction;

            // Only touches inside grd reach mvm.TouchEvent.
            grd.Effects.Add(touchEffect);
        }
    }
}
