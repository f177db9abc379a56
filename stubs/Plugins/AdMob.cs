// Stand-in for the AdMob plug-in (AdMob, AdMobBanner, AdMobLocation): no ad network; the banner and the
// interstitial are printed and kept in public statics.
using System;
using UnityEngine;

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

    public static event Action receivedAdEvent;
    public static event Action<string> failedToReceiveAdEvent;
    public static event Action interstitialReceivedAdEvent;
    public static event Action<string> interstitialFailedToReceiveAdEvent;

    public static void setTestDevices(string[] devices)
    {
    }

    // Shows a banner (this device is Android, so the Android ad unit is used); its ad arrives on a later frame.
    public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
    {
        if (bannerShown)
        {
            return;
        }

        bannerShown = true;
        Console.WriteLine("[banner] shown");

        PlayerLoop.Later(answerFrames, () =>
        {
            if (bannerShown && receivedAdEvent != null)
            {
                receivedAdEvent();
            }
        });
    }

    public static void destroyBanner()
    {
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
        if (interstitialRequested || interstitialReady)
        {
            return;
        }

        interstitialRequested = true;
        Console.WriteLine("[interstitial] requested");

        PlayerLoop.Later(answerFrames, () =>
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
        return interstitialReady;
    }

    // Shows the ready interstitial, which is then used up (a new one must be requested).
    public static void displayInterstital()
    {
        if (!interstitialReady)
        {
            return;
        }

        interstitialReady = false;
        interstitialsDisplayed++;
        Console.WriteLine("[interstitial] displayed");
    }
}
