// Stand-in for the Google Mobile Ads SDK (Android.Gms.Ads). There is no ad network here: an ad
// takes its request and answers through its AdListener with OnAdLoaded, a blank ad, as the SDK
// does when a request is filled.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public abstract class AdListener
    {
        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdOpened()
        {
        }

        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }
    }

    public class AdView : ViewGroup
    {
        public AdView(Context context)
            : base(context)
        {
        }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        /// <summary>
        /// The request that the last LoadAd sent, null before the first.
        /// </summary>
        public AdRequest Request { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Request = request;
            if (AdListener != null)
            {
                AdListener.OnAdLoaded();
            }
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        /// <summary>
        /// The request that the last LoadAd sent, null before the first.
        /// </summary>
        public AdRequest Request { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Request = request;
            if (AdListener != null)
            {
                AdListener.OnAdLoaded();
            }
        }
    }
}

// Imported by Menu.cs; nothing is used from it.
namespace Android.Gms.Ads.Purchase
{
}
