/*
 * Wraps AdMob banner and interstitial calls and the UniRate rating prompt behind one lazily
 * created singleton. Init registers test devices, fills the rate dialog texts from TextManager and
 * requests an interstitial. CreateBanner and ShowInterstitial are gated on
 * Stats.instance.gamesPlayed, and interstitials also appear only on every fourth game. OnEnable
 * and OnDisable add and remove the AdMob and UniRate handlers and must be called in pairs. A
 * session counter in PlayerPrefs goes up on enable and on every pause callback.
 */
using UnityEngine;
using System;

public class AdsManager
{
	/// <summary>
	/// ShowInterstitial returns false below 3 games played. With 0 for banners, CreateBanner never
	/// rejects a count, because gamesPlayed is never below 0.
	/// </summary>
	private const int      INTERSTITIALS_START_AFTER_GAME = 3;
    private const int      BANNERS_START_AFTER_GAME = 0;

    private const bool      ADMOB_ENABLED = true;
    private const string    ADMOB_ID_ANDROID_BANNER      = "YOUR_ADMOB_ANDROID_BANNER_ID";
    private const string    ADMOB_ID_IOS_BANNER          = "YOUR_ADMOB_IOS_BANNER_ID";

    private const string    ADMOB_ID_IOS_INTERSTITIAL    = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
    private const string    ADMOB_ID_ANDROID_INTERSTITIAL = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";

    private const bool      IAD_ENABLED = true;

    /// <summary>
    /// UniRate reads this through ShouldUniRatePromptForRating when it decides whether to show its
    /// prompt. It stays false until the uniRatePromptAllowed property sets it.
    /// </summary>
    private bool _uniRatePromptAllowed = false;
    
	private static AdsManager _instance;
	
	/// <summary>
	/// Set after CreateBanner makes a banner and cleared by DestroyBanner. While it is true,
	/// CreateBanner will not create a second banner.
	/// </summary>
	public bool	bannersActive = false;

	public void Init()
	{
		
		AdMob.setTestDevices(new string[] {
            "TEST_DEVICE_ID_1", //retina
            "TEST_DEVICE_ID_2", //iPhone 5s
            "TEST_DEVICE_ID_3", //nexus 7
            "TEST_DEVICE_ID_4"  //iPhone 6+
        });

		// Each dialog text is looked up by key, so TextManager must be ready before Init runs.
		UniRate.Instance.messageTitle = TextManager.GetInstance().GetText("RATE_TITLE");
		UniRate.Instance.message = TextManager.GetInstance().GetText("RATE_MESSAGE");
		UniRate.Instance.rateButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_RATE");
		UniRate.Instance.cancelButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_CANCEL");
		UniRate.Instance.remindButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_LATER");

		// The first interstitial is requested here so that ShowInterstitial can find one loaded
		// later.
		CacheInterstitials();
	}

    private void CreateAdMobBanner()
    {
		AdMob.createBanner (ADMOB_ID_IOS_BANNER, ADMOB_ID_ANDROID_BANNER, AdMobBanner.SmartBanner, AdMobLocation.BottomCenter); 
    }

    private void DestroyAdMobBanner()
    {
		AdMob.destroyBanner ();
    }

	public void CreateBanner()
	{
        // Returns without calling AdMob when too few games have been played or a banner is already
        // showing.
        if(Stats.instance.gamesPlayed < BANNERS_START_AFTER_GAME || bannersActive)
            return;
        
        CreateAdMobBanner();
        
        bannersActive = true;
	}
	
	public void DestroyBanner()
	{
        // The flag is cleared even if no banner existed, so a later CreateBanner can always make
        // one.
        DestroyAdMobBanner();
        bannersActive = false;
	}
	
	public void CacheInterstitials()
	{
        AdMob.requestInterstital(ADMOB_ID_ANDROID_INTERSTITIAL, ADMOB_ID_IOS_INTERSTITIAL);		
	}
	
	/// <summary>
	/// Returns true only when an ad is actually displayed. For example, at gamesPlayed 8 the ad
	/// shows if AdMob has one ready, while at 9 the game is logged as a UniRate event instead.
	/// </summary>
	public bool ShowInterstitial(string placement = "PageTitle")
	{
        if(Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
            return false;
        
        bool ret = false;

        int nrOfSessions = PlayerPrefs.GetInt("NrOfSessions", 0);

        if (nrOfSessions >= 0)
        {
            if (Stats.instance.gamesPlayed % 4 == 0)
            {
                if (AdMob.isInterstitalReady())
                {
                    ret = true;
                    AdMob.displayInterstital();
                }

                // This runs whenever the fourth-game branch is reached, so the timestamp is
                // written even when no ad was ready.
                InterstitialShown(placement);
            }
            else
            {
                UniRate.Instance.LogEvent(true);

            }
        }
        
        return ret;
	}
	
	// Singleton instance, can be accessed from any class
	public static AdsManager instance
	{
		// Creates the object on first access. Because it is a plain object, it gets OnEnable,
		// OnDisable and OnApplicationPause only when another component forwards them.
		get
		{
			if(_instance == null)
			{
				_instance = new AdsManager();
			}
			return _instance;
		}
	}
	
	public void OnEnable()
	{	
		// Reading instance creates the singleton if needed, so Init runs here only when no
		// instance existed yet.
		if(_instance == null)
			instance.Init();

		// Sessions are counted in PlayerPrefs under NrOfSessions, and OnApplicationPause
		// increments the same key.
		int nrOfSessions = PlayerPrefs.GetInt("NrOfSessions", 0);
		nrOfSessions = nrOfSessions + 1;
		PlayerPrefs.SetInt("NrOfSessions", nrOfSessions);
        
        // Each subscription here is undone in OnDisable. Calling OnEnable twice without OnDisable
        // in between would add every handler twice.
        UniRate.Instance.ShouldUniRatePromptForRating += ShouldUniRatePromptForRating;

        AdMob.receivedAdEvent += receivedAdEvent;
        AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
        AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
        AdMob.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
    }

    public void OnDisable()
    {
        UniRate.Instance.ShouldUniRatePromptForRating -= ShouldUniRatePromptForRating;
        AdMob.receivedAdEvent -= receivedAdEvent;
        AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
        AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
        AdMob.interstitialFailedToReceiveAdEvent -= interstitialFailedToReceiveAdEvent;
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is not checked, so both pausing and resuming add one, and a full
        // pause-resume cycle adds two.
        int nrOfSessions = PlayerPrefs.GetInt("NrOfSessions", 0);
        nrOfSessions = nrOfSessions + 1;
        PlayerPrefs.SetInt("NrOfSessions", nrOfSessions);
    }

    private bool ShouldUniRatePromptForRating()
    {
        return _uniRatePromptAllowed;
    }
    
    public void InterstitialShown(string placement)
    {
        // Stores the current UTC time as seconds since DateTime.MinValue, converted to a string,
        // under LastAdGameNr.
        PlayerPrefs.SetString("LastAdGameNr", Convert.ToString ((System.DateTime.UtcNow - System.DateTime.MinValue).TotalSeconds));
    }
    
    public bool uniRatePromptAllowed
    {
        get
        {
            return _uniRatePromptAllowed;
        }
        set
        {
            _uniRatePromptAllowed = value;
        }
    }
    // Admob callbacks
    private void receivedAdEvent()
    {
    }

    private void failedToReceiveAdEvent(string error)
    {
    }

    private void interstitialReceivedAdEvent()
    {
    }

    private void interstitialFailedToReceiveAdEvent(string error)
    {
    }

    private void interstitalAdFailed(string error)
    {
    }

    private void interstitialAdLoaded()
    {
    }
}
