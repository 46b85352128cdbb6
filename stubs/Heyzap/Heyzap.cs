// Stand-in for the Heyzap ads SDK: no ad is fetched; show() and close() report to the display listener.
public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;

    public static void start(string publisherId, int options)
    {
    }
}

public static class HZInterstitialAd
{
    public delegate void AdDisplayListener(string adState, string adTag);

    private static AdDisplayListener listener;

    public static void setDisplayListener(AdDisplayListener displayListener)
    {
        listener = displayListener;
    }

    public static void show()
    {
        Report("show");
    }

    /// <summary>
    /// The player closes the interstitial.
    /// </summary>
    public static void close()
    {
        Report("hide");
    }

    private static void Report(string adState)
    {
        if (listener != null)
        {
            listener(adState, "default");
        }
    }
}
