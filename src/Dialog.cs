/*
 * Shows and hides a Futile container with a timed animation chosen from DialogAnimations,
 * optionally over a full-screen dimming layer. Show or Hide records the current position, scale
 * and alpha as base values and sets the state. HandleUpdate runs on Futile's update signal while
 * the dialog is on stage. Each frame it advances the progress and interpolates from those base
 * values. When progress reaches 1 it raises DialogOpened or DialogClosed through Opened or Closed
 * and returns to Idle. Subclasses build their content in their constructors, set the darken fields
 * before Show, and store a released button's data for lastPressedButtonData.
 */
using UnityEngine;

/// <summary>
/// A Dialog is a container and can be animated in and out with one of the choosen animations
/// </summary>
public class Dialog : FContainer
{
	public delegate void DialogEventHandler(Dialog dialog);

	public event DialogEventHandler DialogOpened;
	public event DialogEventHandler DialogClosed;

	public string dialogId;

	/// <summary>
	/// Opening and Closing tell HandleUpdate which direction to interpolate; the darkener is only
	/// faded in those two states.
	/// </summary>
	protected DialogStates _state = DialogStates.Idle;

	/// <summary>
	/// Resting values captured by Show and Hide; every animation interpolates to or from these.
	/// </summary>
	protected float _baseX;
	protected float _baseY;
	protected float _baseScale;
	protected float _baseAlpha;

	protected float _width;
	protected float _height;

	protected DialogAnimations _animation;

	/// <summary>
	/// Linear animation time from 0 to 1; HandleUpdate eases it before applying it.
	/// </summary>
	protected float _progress;

	/// <summary>
	/// Progress added per second: at 2.5 an animation lasts 1 / 2.5 = 0.4 seconds.
	/// </summary>
	public float animationSpeed = 2.5f;

	//button stuff
	protected object _lastPressedButtonData;

	//darkener
	protected bool _darkenBackground;
	/// <summary>
	/// Only used when a subclass sets _darkenBackground before Show; the darkener fades to
	/// _darkenAlpha while opening and back to 0 while closing.
	/// </summary>
	protected Color _darkenColor = Color.black;
	protected float _darkenAlpha = 0.8f;
	protected bool _darkenConsumesClicks = true;
	/// <summary>
	/// Created by each Show, then removed and cleared when a closing animation finishes.
	/// </summary>
	protected FNode _darkener;

	public Dialog(string dialogId)
	{
		this.dialogId = dialogId;
	}

	public virtual void Close()
	{
		
	}

	//events
	public override void HandleAddedToStage ()
	{
		// Animation only advances while on stage; HandleRemovedFromStage unsubscribes, so a dialog
		// removed mid-animation stops where it is.
		Futile.instance.SignalUpdate += HandleUpdate;
		base.HandleAddedToStage ();
	}

	public override void HandleRemovedFromStage ()
	{
		Futile.instance.SignalUpdate -= HandleUpdate;
		base.HandleRemovedFromStage ();
	}

	protected void FitToScreen(float height)
	{
		// Only shrinks, never enlarges: a 1000-high layout on an 800-high screen gets scale 0.8,
		// while a shorter one keeps its scale. Calling this before Show makes the reduced scale
		// the base scale the animations return to.
		if(height > Futile.screen.height)
		{
			scale = Futile.screen.height/height;
		}
	}

	///////////////
	//  API  //
	///////////////
	#region API region
	public object lastPressedButtonData
	{
		get{ return _lastPressedButtonData; }
	}

	public virtual void Show(DialogAnimations animation = DialogAnimations.GrowShrinkAlpha)
	{
		if (_darkenBackground) {
			//-- background must cover the whole screen, however the device is rotated,
			//		so it is made several times the size of the screen
			if (_darkenConsumesClicks) {
				// A button is used so touches on the dimmed area land on it rather than on what
				// lies behind the dialog; the sprite branch below does not take touches.
				FButton b = new FButton("Blank");
				b.sprite.width = Futile.screen.width * 3.0f;
				b.sprite.height = Futile.screen.height * 6.0f;
				b.sprite.color = _darkenColor;
				_darkener = b;
			}
			else {
				FSprite s = new FSprite("Blank");
				s.width = Futile.screen.width * 3.0f;
				s.height = Futile.screen.height * 6.0f;
				s.color = _darkenColor;
				_darkener = s;
			}
			// Starts invisible behind the dialog's content; HandleUpdate fades it in.
			_darkener.alpha = 0.0f;
			AddChild(_darkener);
			_darkener.MoveToBack();
		}

		_animation = animation;
		_progress = 0;

		// Captured before x is moved away below, so the base is the intended resting place.
		_baseX = x;
		_baseY = y;
		_baseScale = scale;
		_baseAlpha = alpha;

		_state = DialogStates.Opening;

		// Parks the dialog far off-screen until the first HandleUpdate places it from the base
		// values.
		x = -Futile.screen.width * 10.0f;
		SoundPlayer.instance.PlaySoundDelayed("Dialog_Open", 0.25f);
	}

	public virtual void Hide(DialogAnimations animation = DialogAnimations.GrowShrinkAlpha)
	{
		_animation = animation;
		_progress = 0;

		// Hide starts from wherever the dialog currently is, normally the values the opening
		// animation ended on.
		_baseX = x;
		_baseY = y;
		_baseScale = scale;
		_baseAlpha = alpha;

		_state = DialogStates.Closing;
		SoundPlayer.instance.PlaySoundDelayed("Dialog_Close", 0.25f);

	}

	public virtual void HandleUpdate()
	{

		if (_animation != DialogAnimations.Instant) {
			// Instant skips timing; every other animation advances and clamps at 1.
			_progress += Time.deltaTime * animationSpeed;
			if (_progress >= 1.0f) {
				_progress =  1.0f;
			}
		}
		float progress = NMMath.EaseInOutBack(_progress);


		switch (_animation) {
		case DialogAnimations.Instant:
			_progress = 1.0f;
			x = _baseX;
			break;
		case DialogAnimations.SlideLeft:
			if (_state == DialogStates.Opening)
			{
				// Example: screen width 1024 and _baseX 0 slides in from -1024 to 0, and on
				// closing back out to -1024.
				x = NMMath.Lerp(_baseX - Futile.screen.width, _baseX, progress);
			}
			else
			{
				x = NMMath.Lerp(_baseX, _baseX - Futile.screen.width, progress);
			}
			y = _baseY;
			break;
		case DialogAnimations.SlideRight:
			if (_state == DialogStates.Opening)
			{
				x = NMMath.Lerp(_baseX + Futile.screen.width, _baseX, progress);
			}
			else
			{
				x = NMMath.Lerp(_baseX, _baseX + Futile.screen.width, progress);
			}
			y = _baseY;
			break;
		case DialogAnimations.SlideUp:
			x = _baseX;
			if (_state == DialogStates.Opening)
			{
				y = NMMath.Lerp(_baseY - Futile.screen.height, _baseY, progress);
			}
			else
			{
				y = NMMath.Lerp(_baseY, _baseY - Futile.screen.height, progress);
			}
			break;
		case DialogAnimations.SlideDown:
			x = _baseX;
			if (_state == DialogStates.Opening)
			{
				y = NMMath.Lerp(_baseY + Futile.screen.height, _baseY, progress);
			}
			else
			{
				y = NMMath.Lerp(_baseY, _baseY + Futile.screen.height, progress);
			}
			break;
		case DialogAnimations.GrowShrink:
			x = _baseX;
			y = _baseY;
			if (_state == DialogStates.Opening)
			{
				scale = NMMath.Lerp(0.0f, _baseScale, progress);
			}
			else
			{
				scale = NMMath.Lerp(_baseScale, 0.0f, progress);
			}
			break;
		case DialogAnimations.GrowShrinkAlpha:
			x = _baseX;
			y = _baseY;
			if (_state == DialogStates.Opening)
			{
				// Opening grows from scale 0.6 to the base scale while fading in from transparent;
				// closing reverses both.
				scale = NMMath.Lerp(0.6f, _baseScale, progress);
				alpha = NMMath.Lerp(0.0f, _baseAlpha, progress);
			}
			else
			{
				scale = NMMath.Lerp(_baseScale, 0.6f, progress);
				alpha = NMMath.Lerp(_baseAlpha, 0.0f, progress);
			}
			break;
		}

		if (_darkenBackground) {
			switch (_state) {
			case DialogStates.Opening:
				_darkener.alpha = NMMath.Lerp (0.0f, _darkenAlpha, progress);
				break;
			case DialogStates.Closing:
				_darkener.alpha = NMMath.Lerp (_darkenAlpha, 0.0f, progress);
				break;
			}
		}

		// Instant is excluded from this completion step. The darkener is removed before Closed, so
		// DialogClosed listeners see the dialog without it.
		if (_animation != DialogAnimations.Instant && _progress >= 1.0f) {
			
			switch (_state)
			{
			case DialogStates.Opening:
				Opened();
				break;
			case DialogStates.Closing:
				if (_darkener != null) {
					_darkener.RemoveFromContainer();
					_darkener = null;
				}
				Closed();
				break;
			}
			
			// None matches no case in the position switch, so after finishing the dialog is no
			// longer moved and can be positioned freely.
			_animation = DialogAnimations.None;
			_state = DialogStates.Idle;
		}
	}

	/// <summary>
	/// Starts the Animation of Showing the Dialog (asynchronous)
	/// </summary>
	public virtual void StartShow()
	{

	}

	/// <summary>
	/// Starts the animation of removing the Dialog (asynchronous)
	/// </summary>
	public virtual void StartRemove()
	{
	}

	/// <summary>
	/// Called when the Dialog got modal and is ready to display
	/// </summary>
	public virtual void Opened()
	{
		// Checked so a dialog with no subscribers does not invoke a null delegate.
		if(DialogOpened != null)
		{
			DialogOpened(this);
		}
	}

	/// <summary>
	/// Called when the Dialog was closed
	/// </summary>
	public virtual void Closed()
	{
		if(DialogClosed != null)
		{
			DialogClosed(this);
		}
	}
	#endregion //end API region
}
