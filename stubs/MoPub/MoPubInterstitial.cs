// Stand-in for the MoPub ads SDK's interstitial. No ad network is reached here, so no ad is ever
// ready: asking for one makes the listener hear that it failed to load.
using System;

public class MoPubInterstitial
{
    private static MoPubInterstitial current;
    private readonly object listener;

    public MoPubInterstitial(string adUnitId, object listener)
    {
        this.listener = listener;
        current = this;
    }

    public static void forgetCurrentAds()
    {
        current = null;
    }

    public static void prepareAd()
    {
        if (current != null)
        {
            current.tell("interstitialFailed");
        }
    }

    /// <summary>
    /// There is no loaded ad to show, so the listener hears that the ad expired.
    /// </summary>
    public void show()
    {
        tell("interstitialExpiredOnShow");
    }

    private void tell(string callback)
    {
        listener.GetType().GetMethod(callback, Type.EmptyTypes).Invoke(listener, null);
    }
}
