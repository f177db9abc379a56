/*
 * Shares text and a screenshot to Twitter through the TwitterCombo plugin. Share clears the old
 * screenshot and starts a timed state machine that Update advances: wait, capture, wait for the
 * file, post, then clean up. Cleanup runs once a Twitter callback marks the request done. The
 * progress indicator is created invisible in Share, shown at capture and hidden in the Done step.
 */
using System.IO;
using UnityEngine;

public class SocialManager_Android : SocialManager
{
    public SocialManager_Android() : base()
    {
        TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

        _areSocialFeaturesAvailable = true;
    }

    public override void Share(string text)
    {
        string path = Path.Combine(Application.persistentDataPath, _screenshotName);

        // The old file is deleted so the wait step only sees the screenshot taken for this share.
        if(File.Exists(path))
        {
            File.Delete(path);
        }

        _text = text;
        _url = "https://play.google.com/store/apps/details?id=com.telbetor.jumpcar";
        _state = SocialManagerStates.Delay;
        _progress = 0f;

        CreateProgressIndicator();
    }

    public override bool IsLoggedIn()
    {
        return TwitterCombo.isLoggedIn();
    }

    public override void LogIn()
    {
        TwitterCombo.showLoginDialog();
      
        TwitterManager.loginSucceededEvent += str => { };
        TwitterManager.loginFailedEvent += str => { };
    }
    
    public override void Update(float time)
    {
        switch(_state)
        {
            case SocialManagerStates.Delay:
            {
                _progress += time;

                // Capture happens once 0.5 of accumulated time has passed; at 0.02 per update that
                // is the 25th update.
                if(_progress >= 0.5f)
                {
                    Application.CaptureScreenshot(_screenshotName);

                    ShowProgressIndicator();
                    
                    _state = SocialManagerStates.Waiting_For_Screenshot;
                    _progress = 0f;
                }
            }

            break;

            case SocialManagerStates.Waiting_For_Screenshot:
            {
                _progress += time;
                
                if(_progress > 0.5f)
                {
                    string path = Path.Combine(Application.persistentDataPath, _screenshotName);

                    // The file is checked from 0.5 after capture onward; if it never appears, the
                    // post goes out without an image once 10 has passed.
                    if(File.Exists(path) || _progress >= 10f)
                    {
                        // Handlers are added on each share and removed in the Done step, so they
                        // do not pile up across shares.
                        TwitterManager.requestDidFinishEvent += RequestDidFinish;
                        TwitterManager.requestDidFailEvent += RequestDidFail;

                        if(_progress >= 10f)
                        {
                            TwitterCombo.postStatusUpdate(_text + " " + _url);
                        }else
                        {
                            TwitterCombo.postStatusUpdate(_text + " " + _url, path);
                        }

                        _state = SocialManagerStates.Posting;
                        _progress = 0f;
                    }
                }
            }

            break;

            // Nothing happens here; the request callbacks move the state to Done.
            case SocialManagerStates.Posting:

            break;

            case SocialManagerStates.Done:

                TwitterManager.requestDidFinishEvent -= RequestDidFinish;
                TwitterManager.requestDidFailEvent -= RequestDidFail;

                HideProgressIndicator();
                    
                _state = SocialManagerStates.Idle;
                _progress = 0f;

                // Stops per-frame updates for this node until something registers it again.
                RemoveListenForUpdate();

            break;
        }
    }

    /// <summary>
    /// Both callbacks queue a localized message and set Done, leaving the cleanup to the next
    /// Update.
    /// </summary>
    public void RequestDidFinish(object obj)
    {
        MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_SUCCESS_HEADER"), TextManager.GetInstance().GetText("TWEET_SUCCESS_TEXT"), "Success", 1f, 3.0f);

        _state = SocialManagerStates.Done;
    }
    
    public void RequestDidFail(string str) 
    {
        MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), TextManager.GetInstance().GetText("TWEET_FAILED_TEXT"), "Error", 1f, 3.0f);

        _state = SocialManagerStates.Done;
    }
}
