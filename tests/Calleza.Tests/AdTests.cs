/*
 * Checks the ad helpers. A banner built by AdWrapper keeps its unit id and size, and after
 * CustomBuild it holds a request, while its adlistener raises one event per callback. An
 * interstitial has no request until CustomBuild.
 */
using admobDemo;
using Android.Content;
using Android.Gms.Ads;
using Xunit;

namespace Calleza.Tests
{
    public class AdTests
    {
        [Fact]
        public void BannerRequestCarriesUnitAndSizeAndListenerRaisesEventsButNotFailures()
        {
            string unitId = new AppSettings().GetAppSettings().BannerId;
            AdView banner = AdWrapper.ConstructStandardBanner(new Context(), AdSize.Banner, unitId);
            adlistener listener = new adlistener();
            int loaded = 0, opened = 0, closed = 0;
            listener.AdLoaded += () => loaded++;
            listener.AdOpened += () => opened++;
            listener.AdClosed += () => closed++;
            banner.AdListener = listener;

            // CustomBuild must return the same banner and send a request, and the load callback
            // for that request must raise AdLoaded exactly once.
            Assert.Same(banner, banner.CustomBuild());
            Assert.NotNull(banner.Request);
            Assert.Equal(unitId, banner.AdUnitId);
            Assert.Same(AdSize.Banner, banner.AdSize);
            Assert.Equal(1, loaded);

            listener.OnAdOpened();
            listener.OnAdClosed();
            // A failed load must not raise any of the three events, so every count stays at one.
            listener.OnAdFailedToLoad(3);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { loaded, opened, closed });
        }

        [Fact]
        public void InterstitialCarriesUnitIdAndRequestsOnlyOnCustomBuild()
        {
            string unitId = new AppSettings().GetAppSettings().InterstitialId;
            InterstitialAd ad = AdWrapper.ConstructFullPageAdd(new Context(), unitId);

            Assert.Equal(unitId, ad.AdUnitId);
            Assert.Null(ad.Request);
            Assert.Same(ad, ad.CustomBuild());
            Assert.NotNull(ad.Request);
        }
    }
}
