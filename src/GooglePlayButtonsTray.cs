/*
 * Animates a dark panel that unfolds behind two buttons passed in by the caller, and fades the
 * buttons in and out. A state machine with the states Closed, Appearing, Open and Disappearing is
 * advanced by Update, which the constructor registers for per-frame calls. Open records the anchor
 * position and starts Appearing, Close starts Disappearing, and Reset snaps to hidden and Closed.
 * _progress climbs by three times the frame time, so each transition lasts about a third of a
 * second.
 */
using UnityEngine;

public class GooglePlayButtonsTray : FContainer
{
	GooglePlayButtonsTrayStates _state;
	float _progress;

	FSliceSprite _background;
	/// <summary>
	/// The spacer height captured in Open; the panel grows to it and shrinks from it.
	/// </summary>
	float _backgroundOpenHeight;

	FSpacer _spacer;
	
	FButtonScale _buttonLeaderboard;
	FButtonScale _buttonAchievents;

	float _xPos;
	float _yPos;
	
	public GooglePlayButtonsTray(FButtonScale buttonLeaderboard, FButtonScale buttonAchievents)
	{
		// Buttons
		_buttonLeaderboard = buttonLeaderboard;
		_buttonAchievents = buttonAchievents;

		// Background
		_background = new FSliceSprite("Blank", 100.0f, 100.0f, 10.0f, 10.0f, 10.0f, 10.0f);
		_background.color = Color.black;
		_background.alpha = 0.0f;
		AddChild(_background);

		// Spacer
		_spacer = new FSpacer(FSpacerType.Vertical);
		_spacer.marginTop = Defines.GUI_SPACING * 5.0f;
		// A negative bottom margin of half a button width trims the space below the last button.
		_spacer.marginBottom = -_buttonLeaderboard.sprite.width * 0.5f;
		_spacer.AddChild(_buttonLeaderboard);
		_spacer.AddChild(_buttonAchievents);
		_spacer.UpdatePositions();
		AddChild(_spacer);

		_state = GooglePlayButtonsTrayStates.Closed;

		ListenForUpdate(Update);
	}

	public void Reset()
	{
		_buttonLeaderboard.alpha = 0.0f;
		_buttonAchievents.alpha = 0.0f;
		_background.alpha = 0.0f;
		_state = GooglePlayButtonsTrayStates.Closed;
		_progress = 0.0f;
	}

	public void Open(float xPos, float yPos)
	{
		_buttonLeaderboard.alpha = 0.0f;
		_buttonAchievents.alpha = 0.0f;
		_backgroundOpenHeight = _spacer.height;
		// The panel is 13 narrower than a button sprite and starts at zero height and zero alpha.
		_background.width = _buttonLeaderboard.sprite.width - 13;
		_background.height = 0;
		_background.alpha = 0.0f;
		_xPos = xPos;
		_yPos = yPos;
		_state = GooglePlayButtonsTrayStates.Appearing;
		_progress = 0.0f;
	}
	public void Close()
	{
		_state = GooglePlayButtonsTrayStates.Disappearing;
		_progress = 0.0f;
	}

	public void Update()
	{
		switch (_state)
		{
			case GooglePlayButtonsTrayStates.Closed:
				break;
			case GooglePlayButtonsTrayStates.Appearing:
				_progress += JumpCarMain.time * 3.0f;
				_background.height = NMMath.Lerp_ease(0.0f, _backgroundOpenHeight, _progress, EaseMethods.easeMethodInOutSine);
				_background.alpha = NMMath.Lerp_ease(0.0f, 0.3f, _progress, EaseMethods.easeMethodOutQuint);
				if (_progress > 0.5f)
				{
					 // The buttons stay hidden for the first half, then fade in: a progress of
					 // 0.75 gives an alpha of 0.5.
					 _buttonLeaderboard.alpha = _buttonAchievents.alpha = (_progress - 0.5f) * 2.0f;
				}
					
				x = _xPos;
				// Shifting down by half the panel height keeps its top edge at _yPos while it
				// grows, given a centred anchor.
				y = _yPos - _background.height * 0.5f;
				if (_progress >= 1.0f)
				{
					_state = GooglePlayButtonsTrayStates.Open;
					_progress = 0.0f;
				}
				break;
			case GooglePlayButtonsTrayStates.Disappearing:
				_progress += JumpCarMain.time * 3.0f;
				_background.height = NMMath.Lerp_ease(_backgroundOpenHeight, 0.0f, _progress, EaseMethods.easeMethodInOutSine);
				_background.alpha = NMMath.Lerp_ease(0.3f, 0.0f, _progress, EaseMethods.easeMethodOutQuint);
				// The buttons fade out over the first half: a progress of 0.25 gives 0.5, and from
				// 0.5 on the clamp holds them at 0.
				_buttonLeaderboard.alpha = _buttonAchievents.alpha = Mathf.Clamp01(1.0f - _progress * 2.0f);
				x = _xPos;
				y = _yPos - _background.height * 0.5f;
				if (_progress >= 1.0f)
				{
					// On completion every alpha is forced to 0 before returning to Closed.
					_background.alpha = 0.0f;
					_buttonLeaderboard.alpha = _buttonAchievents.alpha = 0.0f;
                    _state = GooglePlayButtonsTrayStates.Closed;
                    _progress = 0.0f;
				}
				break;
		}
	}

	public GooglePlayButtonsTrayStates state
	{
		get
		{
			return _state;
		}
	}
}
