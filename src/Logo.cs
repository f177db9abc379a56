/*
 * Builds a title banner: a sliced base sprite behind a vertical spacer that stacks the logo, then
 * either a startup best-score block or a post-game score block, then an invisible filler sprite.
 * UpdateScoreLabels, which Show calls, rebuilds that stack and sets the closed height to the
 * stack's height and the open height to 1.3 times it. Open and Close only set a target and a
 * delay, and Update eases the base toward that target each frame. Update also cycles the hue of
 * logo and base, pulses the record label while Idle, and while Disappearing fades the base and
 * slides the content one screen width right before ending in Done.
 */
using UnityEngine;

public class Logo : FContainer
{
	// Logo
	private FSliceSprite _base;
	private FSprite _logo;
	
	// Rest
	private LogoStates _state;
	/// <summary>
	/// Fixed saturation and luminance of the cycling colour; only the hue input, _colorProgress,
	/// changes.
	/// </summary>
	private float _saturation = 0.7f;
	private float _luminance = 0.75f;
	/// <summary>
	/// Seconds spent in Disappearing; Show and Hide reset it.
	/// </summary>
	private float _progress;
	private float _fireProgress;
	
	// New record!
	private FSpacer _spacer;
	private FSpacer _scoreSpacer;
	private FLabelShadow _labelScore;
	private FLabelShadow _labelRecord;
	/// <summary>
	/// Scale left after fitting the record label to the screen; the blink pulses around this value.
	/// </summary>
	private float _labelRecordScale;

	// Startup
	private FSpacer _scoreStartupSpacer;
	private FLabelShadow _labelStartupText;
	private FLabelShadow _labelStartupScore;

	/// <summary>
	/// Transparent 1x50 sprite appended last to the stack, adding fixed height below the score
	/// block.
	/// </summary>
	private FSprite _dummy;

	// New record
	private bool _blinkRecordText;
	private float _recordTextBlinkProgress;
	/// <summary>
	/// Countdown before blinking starts; UpdateScoreLabels resets it to zero.
	/// </summary>
	private float _blinkRecordTextDelay;

	// Color
	private float _colorProgress;

	// Medal
	private Medal _medal;

	// Open/Close
	private float _openHeight;
	private float _closeHeight;
	/// <summary>
	/// 0 is fully closed and 1 fully open; Update moves it toward _openProgressDest once
	/// _openProgressDelay has run out.
	/// </summary>
	private float _openProgress;
	private float _openProgressDest;
	private float _openProgressDelay;

	public enum LogoStates
	{
		Idle,
		Disappearing,
		Done
	}

	public Logo()
	{
		_spacer = new FSpacer(FSpacerType.Vertical, false);
		// Layout is refreshed only by the explicit UpdatePositions calls in UpdateScoreLabels.
		_spacer.autoUpdate = false;
		
		// Base
		_base = new FSliceSprite("Logo_Base", 10f, 10f, 10f, 0f, 10f, 0f);
		AddChild(_base);
		
		// Logo
		_logo = new FSprite("Logo");
		// Keeps GUI_SPACING free on each side of a logo wider than the screen.
		if (_logo.width > Futile.screen.width - Defines.GUI_SPACING*2f)
		{
			_logo.width = Futile.screen.width-Defines.GUI_SPACING*2f;
		}
		_spacer.AddChild(_logo);
		
		// Line 1
		_scoreSpacer = new FSpacer(FSpacerType.Vertical, false);
		_scoreSpacer.spacing = Defines.GUI_SPACING;
		_scoreSpacer.marginBottom = Defines.GUI_SPACING*3f;
		_labelScore = new FLabelShadow("Font", "TEMP");
		_labelScore.scale = 2f;
		_labelScore.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelScore.shadowOffsetX = 2f;
		_labelScore.shadowOffsetY = -2f;
		_scoreSpacer.AddChild(_labelScore);
		_labelRecord = new FLabelShadow("Font", "TEMP");
		_labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelRecord.shadowOffsetX = 2f;
		_labelRecord.shadowOffsetY = -2f;
		_scoreSpacer.AddChild(_labelRecord);
		_scoreSpacer.UpdatePositions();
		
		// Startup score
		_scoreStartupSpacer = new FSpacer(FSpacerType.Vertical, false);
		_scoreStartupSpacer.spacing = Defines.GUI_SPACING;

		_scoreStartupSpacer.marginBottom = Defines.GUI_SPACING*3f; 

		// The startup score text is set only here, so a record beaten later is not shown in this
		// block.
		_labelStartupText = new FLabelShadow("Font", TextManager.GetInstance().GetText("BEST"));
		_labelStartupText.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelStartupText.shadowOffsetX = 2f;
		_labelStartupText.shadowOffsetY = -2f;
		_scoreStartupSpacer.AddChild(_labelStartupText);

		_labelStartupScore = new FLabelShadow("Font", Stats.instance.scoreRecord.ToString("#,##0"));
		_labelStartupScore.scale = 2f;
		_labelStartupScore.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelStartupScore.shadowOffsetX = 2f;
		_labelStartupScore.shadowOffsetY = -2f;
		_scoreStartupSpacer.AddChild(_labelStartupScore);
		_scoreStartupSpacer.UpdatePositions();

		// Dummy
		_dummy = new FSprite("Blank");
		_dummy.width = 1f;
		_dummy.height = 50f;
		_dummy.alpha = 0f;
		
		// Added after _base so the content draws over the base.
		AddChild(_spacer);
	}

	public void Show(bool showGameResult, bool startOpen)
	{
		// Also resets base alpha and spacer x, undoing any earlier Disappearing slide.
		UpdateScoreLabels(showGameResult, startOpen);

		_state = LogoStates.Idle;
		_progress = 0f;

		_base.alpha = 1f;
		_spacer.x = 0f;
	}

	public void Hide()
	{
		_state = LogoStates.Disappearing;
		_progress = 0f;
	}

	public void AddMedal()
	{
		int newRank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
		// A negative rank means the last score earned no medal, so nothing is added.
		if (newRank >= 0)
		{
			_medal = new Medal(newRank, Rank_States.Complete);
			_medal.x = _scoreSpacer.x + _scoreSpacer.width*0.5f + _medal.width*0.5f + Defines.GUI_SPACING*2f;
			// Keeps the medal's right edge GUI_SPACING inside the screen; e.g. halfWidth 320,
			// spacing 10 and medal width 60 cap x at 280.
			if (_medal.x + _medal.width*0.5f > Futile.screen.halfWidth - Defines.GUI_SPACING)
			{
				_medal.x = Futile.screen.halfWidth - _medal.width*0.5f - Defines.GUI_SPACING;
			}
			// Aligns the medal vertically with the big score label inside the score block.
			_medal.y = _scoreSpacer.y + _labelScore.y;
			_medal.AddBanner(Stats.instance.medalsCollected [newRank], Stats.instance.DetermineRankState(newRank));
			_medal.Sparkle();
			_spacer.AddChild(_medal);
			_medal.Show(0.25f);
		}
	}

	private void RemoveMedal()
	{
		if (_medal != null)
		{
			_medal.RemoveFromContainer();
			_medal = null;
		}
	}

	public Vector2 GetMedalPosition()
	{
		if (_medal != null) {
			return new Vector2(this.x + _medal.x, this.y + _medal.y);
		} else {
			return Vector2.zero;
		}
	}

	public LogoStates state
	{
		get
		{
			return _state;
		}
	}

	/// <summary>
	/// Reports the open height, not the base's current animated height.
	/// </summary>
	public float height
	{
		get
		{
			return _openHeight;
		}
	}

	public bool blinkRecordText
	{
		get
		{
			return _blinkRecordText;
		}
	}

	public Medal medal
	{
		get
		{
			return _medal;
		}
	}

	public void Open(float delay)
	{
		_openProgressDest = 1f;
		_openProgressDelay = delay;
	}

	/// <summary>
	/// With instant, progress jumps to 0 and the base resizes at once, so Update has nothing left
	/// to ease and the delay goes unused.
	/// </summary>
	public void Close(bool instant, float delay)
	{
		_openProgressDest = 0f;
		_openProgressDelay = delay;

		if (instant) {
			_openProgress = _openProgressDest;
			_base.height = NMMath.Lerp(_closeHeight, _openHeight, _openProgress);
			// Offsets the base so its top edge stays fixed; with a stack height of 200, closed
			// gives height 200 at y 30 and open gives 260 at y 0, both topping out at 130.
			_base.y = -NMMath.Lerp((_closeHeight-_openHeight)*0.5f, 0f, _openProgress);
		}
	}

	public void Update(float time)
	{
		_fireProgress += time*5f;
		
		// Open/close
		if (_openProgress != _openProgressDest)
		{
			// The delay counts down only while progress differs from its target.
			if (_openProgressDelay > 0f)
				_openProgressDelay -= time;
			else
			{
				_openProgress = NMMath.Merge(_openProgress, _openProgressDest, 10f*time);
				_base.height = NMMath.Lerp(_closeHeight, _openHeight, _openProgress);
				_base.y = -NMMath.Lerp((_closeHeight-_openHeight)*0.5f, 0f, _openProgress);
			}
		}
		
		switch (_state)
		{
		case LogoStates.Idle:
				// New record?
				if (_blinkRecordText)
				{
					if (_blinkRecordTextDelay > 0f)
					{
						_blinkRecordTextDelay -= time;
						_labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
						_labelRecord.scale = _labelRecordScale;
						// Restarting the phase at 0 makes the sine wave start from the plain
						// colour.
						if (_blinkRecordTextDelay <= 0f)
							_recordTextBlinkProgress = 0f;
					}
					else
					{
						_recordTextBlinkProgress += time*5f;
						// At 5 radians per second, one pulse lasts about 1.26 s; Color.Lerp clamps
						// t, so the negative half of the sine holds the plain colour.
						_labelRecord.color = Color.Lerp(Defines.TEXT_HIGHSCORE_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR, Mathf.Sin(_recordTextBlinkProgress));
						// The scale swings only 0.025 either way around the fitted scale.
						_labelRecord.scale = _labelRecordScale + Mathf.Sin(_recordTextBlinkProgress)*0.025f;
					}
				}
				else
				{
					_labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
					_labelRecord.scale = _labelRecordScale;
				}
				break;
			case LogoStates.Disappearing:
				_progress += time;
				// Doubling progress makes the fade reach zero at half a second, while the slide
				// takes the full second.
				_base.alpha = NMMath.Lerp(1f, 0f, _progress*2f);
				_spacer.x = NMMath.Lerp_clamp_ease(0f, Futile.screen.width, _progress, EaseMethods.easeMethodInOutBack);
				// The medal is removed only at the end of the slide, so it moves out with the
				// content.
				if (_progress >= 1f)
				{
					RemoveMedal();
					_state = LogoStates.Done;
					_progress = 0f;
				}
				break;
			}
		
		_colorProgress += time*1f;
		// Hue advances one unit per second, and the base takes the same colour.
		_logo.color = RXColor.ColorFromHSL(_colorProgress, _saturation, _luminance);
		_base.color = _logo.color;
	}

	public void UpdateScoreLabels(bool showGameResult, bool startOpen)
	{
		// Detaching every optional child first keeps the stack order logo, block, filler and
		// avoids adding a child twice.
		_scoreSpacer.RemoveFromContainer();
		_scoreStartupSpacer.RemoveFromContainer();
		_dummy.RemoveFromContainer();

		_blinkRecordText = false;
		_recordTextBlinkProgress = 0f;
		_blinkRecordTextDelay = 0f;
		
		if (!showGameResult)
		{
			_spacer.AddChild(_scoreStartupSpacer);
			_scoreStartupSpacer.UpdatePositions();
		}
		else
		{
			_spacer.AddChild(_scoreSpacer);
			
			// Score
			_labelScore.text = Stats.instance.scoreLast.ToString("#,##0");
			
			// Record summary
			if (Stats.instance.scoreLast >= Stats.instance.scoreRecord && Stats.instance.scorePrevious > 0)
			{
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
				_blinkRecordText = true;
			}
			else if (Stats.instance.scoreLast >= Stats.instance.scoreDailyRecord && Stats.instance.scoreDailyRecordPrevious > 0)
			{
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
				_blinkRecordText = true;
			}
			else if (Stats.instance.scoreLast >= Stats.instance.scoreSessionRecord && Stats.instance.scoreSessionRecordPrevious > 0)
			{
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
				_blinkRecordText = true;
			}
			else
			{
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"));
			}
			
			// Make sure we fit
			_labelRecord.scale = 1f;
			Effects.ScaleToFitWidth(_labelRecord, Futile.screen.width - Defines.GUI_SPACING*4);
			_labelRecordScale = _labelRecord.scale;
			
			_scoreSpacer.UpdatePositions();
		}

		_spacer.AddChild(_dummy);
		_spacer.UpdatePositions();
		
		// Applied after layout; moving the detached block does no harm.
		_scoreStartupSpacer.y -= 10f;
		_scoreSpacer.y -= 10f;
		
		_base.width = Futile.screen.width;
		// E.g. a stack 200 high opens to 260.
		_openHeight = _spacer.height * 1.3f;
		_closeHeight = _spacer.height;
		
		// Setting both progress and target to the same value stops Update from animating.
		if (startOpen)
		{
			_openProgress = 1f;
			_openProgressDest = 1f;
			_base.height = _openHeight;
			_base.y = -NMMath.Lerp((_closeHeight-_openHeight)*0.5f, 0f, _openProgress);
		}
		else
		{
			_openProgress = 0f;
			_openProgressDest = 0f;
			_base.height = _closeHeight;
			_base.y = -NMMath.Lerp((_closeHeight-_openHeight)*0.5f, 0f, _openProgress);
		}
	}
}
