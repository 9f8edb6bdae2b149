/*
 * Adapts Android.Gms.Ads callbacks and builds ads. adlistener re-raises the loaded, opened and
 * closed callbacks as C# events before calling the base method, and ignores load failures.
 * AdWrapper creates an interstitial, or a banner placed at the top-left of its parent, from a unit
 * ID, and the CustomBuild extensions send a default AdRequest. The order is: create the ad, attach
 * its listener, then call CustomBuild.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;

namespace admobDemo
{
    class adlistener : AdListener
    {
        // Let's use delagates for propergating the events to the Parent
        public delegate void AdLoadedEvent();
        public event AdLoadedEvent AdLoaded;

        public delegate void AdFailedEvent();

        public delegate void AdClosedEvent();
        public event AdClosedEvent AdClosed;

        // Raised when the ad is displayed.
        public delegate void AdOpenedEvent();
        public event AdOpenedEvent AdOpened;
        //Raised when Desired Ad is displayed in app
        public override void OnAdLoaded()
        {
            // The null check lets the callback run with no subscribers; subscribers hear of the
            // load before the base method runs.
            if (AdLoaded != null)
            {
                AdLoaded();
            }
            base.OnAdLoaded();
        }
        public override void OnAdClosed()
        {
            if (AdClosed != null)
            {
                AdClosed();
            }

            base.OnAdClosed();
        }
        public override void OnAdOpened()
        {
            if (AdOpened != null)
            {
                AdOpened();
            }
            base.OnAdOpened();
        }
        /// <summary>
        /// A failed load raises no event and skips the base method.
        /// </summary>
        public override void OnAdFailedToLoad(int errorCode)
        {
        }
    }

    public static class AdWrapper
    {
        /// <summary>
        /// Only sets the unit ID; nothing loads until CustomBuild is called.
        /// </summary>
        public static InterstitialAd ConstructFullPageAdd(Context con, string UnitID)
        {
            InterstitialAd interstitialAd = new InterstitialAd(con)
            {
                AdUnitId = UnitID
            };


            return interstitialAd;
        }
        public static AdView ConstructStandardBanner(Context con, AdSize adsize, string UnitID)
        {

            AdView bannerAd = new AdView(con);
            bannerAd.AdSize = adsize;
            bannerAd.AdUnitId = UnitID;
            // The banner starts at the top-left of its parent, and the parent layout places it.
            bannerAd.SetX(0);
            bannerAd.SetY(0);
            return bannerAd;
        }
        /// <summary>
        /// Both overloads load the ad with a request built from default options and return the same
        /// instance, so calls can be chained.
        /// </summary>
        public static InterstitialAd CustomBuild(this InterstitialAd ad)
        {
            AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
            ad.LoadAd(adRequestBuilder.Build());
            return ad;
        }

        public static AdView CustomBuild(this AdView ad)
        {
            AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
            ad.LoadAd(adRequestBuilder.Build());
            return ad;
        }
    }


}
