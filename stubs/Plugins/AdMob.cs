// Stand-in for the AdMob plug-in (AdMob, AdMobBanner, AdMobLocation): no ad network; the banner and the
// interstitial are printed and kept in public statics.
using System;

public enum AdMobBanner
{
    SmartBanner
}

public enum AdMobLocation
{
    BottomCenter
}

public static class AdMob
{
    // Frames between a request and its answer.
    public static int answerFrames = 30;

    // Stand-in only, for tests.
    public static bool bannerShown;
    public static bool interstitialRequested;
    public static bool interstitialReady;
    public static int interstitialsDisplayed;

    private static int _generation;

    public static event Action receivedAdEvent;
    public static event Action<string> failedToReceiveAdEvent;
    public static event Action interstitialReceivedAdEvent;
    public static event Action<string> interstitialFailedToReceiveAdEvent;

    public static void setTestDevices(string[] devices)
    {
        CheckNewStart();
    }

    // Shows a banner (this device is Android, so the Android ad unit is used); its ad arrives on a later frame.
    public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
    {
        CheckNewStart();

        if (bannerShown)
        {
            return;
        }

        bannerShown = true;
        Console.WriteLine("[banner] shown");

        PluginsRunner.Later(answerFrames, () =>
        {
            if (bannerShown && receivedAdEvent != null)
            {
                receivedAdEvent();
            }
        });
    }

    public static void destroyBanner()
    {
        CheckNewStart();

        if (!bannerShown)
        {
            return;
        }

        bannerShown = false;
        Console.WriteLine("[banner] removed");
    }

    // Asks for an interstitial (Android ad unit); it becomes ready on a later frame.
    public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
    {
        CheckNewStart();

        if (interstitialRequested || interstitialReady)
        {
            return;
        }

        interstitialRequested = true;
        Console.WriteLine("[interstitial] requested");

        PluginsRunner.Later(answerFrames, () =>
        {
            if (!interstitialRequested)
            {
                return;
            }

            interstitialRequested = false;
            interstitialReady = true;
            Console.WriteLine("[interstitial] ready");

            if (interstitialReceivedAdEvent != null)
            {
                interstitialReceivedAdEvent();
            }
        });
    }

    public static bool isInterstitalReady()
    {
        CheckNewStart();

        return interstitialReady;
    }

    // Shows the ready interstitial, which is then used up (a new one must be requested).
    public static void displayInterstital()
    {
        CheckNewStart();

        if (!interstitialReady)
        {
            return;
        }

        interstitialReady = false;
        interstitialsDisplayed++;
        Console.WriteLine("[interstitial] displayed");
    }

    // Stand-in only: back to no banner and no interstitial (the event handlers are kept).
    public static void ResetState()
    {
        bannerShown = false;
        interstitialRequested = false;
        interstitialReady = false;
        interstitialsDisplayed = 0;
    }

    // A new start of the app (first call, or the first after PlayerLoop.Reset) has no banner and no interstitial.
    private static void CheckNewStart()
    {
        PluginsRunner.EnsureRunning();

        if (_generation != PluginsRunner.generation)
        {
            _generation = PluginsRunner.generation;
            ResetState();
        }
    }
}
