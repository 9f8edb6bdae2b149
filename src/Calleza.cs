/*
 * Starts the game as the launcher activity in landscape and stacks a banner ad over the game's
 * view. OnCreate builds a FrameLayout and a vertical LinearLayout aligned to the bottom centre.
 * intlistener_AdClosed then requests the banner, adds the game view and the banner layout, sets
 * the content view and runs Core.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework;
using Android.Gms.Ads;
using admobDemo;
using Android.Widget;
using Android.Graphics;

namespace Calleza
{
    /// <summary>
    /// Declaring these configuration changes stops Android from recreating the activity on rotation
    /// or keyboard changes, so Core is not rebuilt.
    /// </summary>
    [Activity(Label = "Calleza", MainLauncher = true,Icon = "@drawable/icon", Theme ="@style/Theme.Splash", AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class Calleza : AndroidGameActivity
    {
        private Core m_core;
        private AdView m_bannerAd;



        FrameLayout flayout;
        LinearLayout ll;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            flayout = new FrameLayout(this);
            ll = new LinearLayout(this);
            m_core = new Core();
            // Usually frame layout imposes no contrains on the positioning of the views you add to it. Here we use gravity to position within frame


            ll.Orientation = Orientation.Vertical;
            // Inside this layout the banner sits at the bottom centre of the screen.
            ll.SetGravity(GravityFlags.Bottom | GravityFlags.Center);
            intlistener_AdClosed();
        }
        public void intlistener_AdClosed()
        {
            AppSettings settings = new AppSettings();
            m_bannerAd = AdWrapper.ConstructStandardBanner(this, AdSize.Banner, settings.GetAppSettings().BannerId);
            adlistener listener = new adlistener();
            listener.AdLoaded += () => { };
            m_bannerAd.AdListener = listener;
            AdWrapper.CustomBuild(m_bannerAd);
            // The game view comes from Core's services and is added first; a FrameLayout draws
            // later children on top, so the banner layout appears over the game.
            flayout.AddView((View)m_core.Services.GetService(typeof(View)));

            ll.AddView(m_bannerAd);

            flayout.AddView(ll);

            SetContentView(flayout);
            // Run starts only after the content view is set.
            m_core.Run();
        }
    }
}
