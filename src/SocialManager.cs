/*
 * Base class for social sharing, with a lazily created singleton built as the Android subclass.
 * Subclasses drive a state machine from Update and use the indicator helpers in order. Create adds
 * an invisible overlay to the transition stage, Show fades it in, and Hide fades it out and
 * removes it.
 */
using UnityEngine;

public class SocialManager : FNode
{
    protected const string _screenshotName = "jumpcar.png";

	static SocialManager _instance;

	protected bool _areSocialFeaturesAvailable = false;
    protected SocialManagerStates _state;
    protected float _progress;
    protected string _text;
    protected string _url;
    protected SharingProgressIndicator _progressIndicator;

    public bool areSocialFeaturesAvailable
    {
        get {return _areSocialFeaturesAvailable;}
    }

    public SocialManagerStates state
    {
        get {return _state;}
    }

	public static SocialManager instance
	{
		get 
		{
			if(_instance == null)
			{
				_instance = new SocialManager_Android();
			}
			
			return _instance;
		}
	}

    public virtual void Share(string text)
    {
    }

    public virtual void Update(float time)
    {	
    }

    public virtual bool IsLoggedIn()
    {
        // The base version reports logged in.
        return true;
    }

    public virtual void LogIn()
    {
    }

    protected void CreateProgressIndicator()
    {
        _progressIndicator = new SharingProgressIndicator();

        JumpCarMain.stageTransition.AddChild(_progressIndicator);
    }

    protected void ShowProgressIndicator()
    {
        Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1f));
    }

    protected void HideProgressIndicator()
    {
        // The tween holds its own reference and removes the node once finished, so the field is
        // cleared straight away.
        Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0f).removeWhenComplete());

        _progressIndicator = null;
    }
}
