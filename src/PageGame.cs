/*
 * Runs the main screen as an event-driven state machine: a touch in Idle starts a round
 * (Starting), the intro finishing begins play (Playing), the game reporting game over runs the end
 * sequence (Ending), and its completion returns to Idle, while a share press in Idle passes
 * through Sharing and back. HandleUpdate advances per-state timers and fires the events; the touch
 * handlers feed it through _touched and the Touch event. Bottom buttons slide in or out each frame
 * according to _buttonsEnabled and _buttonsProgress, and while a dialog is open the game itself is
 * not updated.
 */
using UnityEngine;

public class PageGame : Page, FCapturedTouchableInterface, FSingleTouchableInterface
{
	/// <summary>
	/// Integer ids that index the state machine; nrOfStates is passed as its state count, so a new
	/// state needs an id below it.
	/// </summary>
	private class GamePageStates
	{
		public const int Idle = 0;

		public const int Starting = 1;

		public const int Playing = 2;

		public const int Tutorial = 3;

		public const int Ending = 4;

		public const int Sharing = 5;

		public const int nrOfStates = 6;
	}

	/// <summary>
	/// Event ids for the state machine; nrOfEvents is passed as its event count.
	/// </summary>
	private class GamePageEvents
	{
		public const int Touch = 0;

		public const int Done = 1;

		public const int Game_Over = 2;

		public const int Share = 3;

		public const int nrOfEvents = 4;
	}

	private StateMachine _stateMachine;

	/// <summary>
	/// Per-state timer reset to 0 on each transition: Starting adds JumpCarMain.time per frame,
	/// Ending adds 0.75 times that.
	/// </summary>
	private float _progress;

	private Game _game;

	private Dialog _dialog;

	private Logo _logo;

	private FSprite _cover;

	private FContainer _buttonsContainer;

	private FSpacer _buttonsLeft;

	/// <summary>
	/// Hide positions place each spacer just past its screen edge; show positions are recomputed in
	/// ShowButtons.
	/// </summary>
	private float _buttonsLeftHidePosX;

	private float _buttonsLeftShowPosX;

	private FSpacer _buttonsRight;

	private float _buttonsRightHidePosX;

	private float _buttonsRightShowPosX;

	private FButtonScale _buttonSettings;

	private FButtonScale _buttonStats;

	private GooglePlayButtonsTray _googlePlayButtonsTray;

	private FButtonScale _buttonMedal;

	private FSliceButton _buttonShare;

	private FButtonScale _buttonGooglePlay;

	private FButtonScale _buttonLeaderboards;

	private FButtonScale _buttonAchievements;

	private bool _buttonLeaderboardsEnabled;

	private string _buttonLeaderboardsElementName;

	private string _buttonLeaderboardsDisabledElementName;

	private FButtonScale _buttonRate;

	/// <summary>
	/// True slides the spacers toward their show positions; false slides them out and then removes
	/// them from the container.
	/// </summary>
	private bool _buttonsEnabled;

	/// <summary>
	/// Slide fraction from 0 to 1, advanced at three times JumpCarMain.time in either direction.
	/// </summary>
	private float _buttonsProgress;

	private float _buttonShareProgress;

	/// <summary>
	/// While positive, HandleUpdate counts it down and returns before animating any button.
	/// </summary>
	private float _buttonShowDelay;

	private bool _bounceButtonShare;

	private FLabelShadow _labelTapToPlay;

	/// <summary>
	/// Blink countdown; each time it reaches 0 the label's visibility flips and it restarts at 0.5.
	/// </summary>
	private float _tapToPlayMessageProgress;

	/// <summary>
	/// True between touch began and touch ended; read every frame while Playing.
	/// </summary>
	private bool _touched;

	private FLabel _labelScore;

	/// <summary>
	/// Eight black copies drawn behind the score to form an outline ring.
	/// </summary>
	private FLabel[] _labelScoreShadow = new FLabel[8];

	/// <summary>
	/// Value shown on the score label, stepped toward Stats.instance.scoreGame each Playing frame.
	/// </summary>
	private int _displayedScore;

	/// <summary>
	/// False until the first FinishEnding, so the pass through Ending that Start triggers shows no
	/// result or medal.
	/// </summary>
	private bool _showGameResult;

	public PageGame()
		: base(PageTypes.GamePage)
	{
		// Each handler answers one event in one state. Any other pair has no handler here.
		_stateMachine = new StateMachine(GamePageStates.nrOfStates, GamePageEvents.nrOfEvents);
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Idle, StartRound);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Starting, BeginPlaying);
		_stateMachine.AddEventHandler(GamePageEvents.Game_Over, GamePageStates.Playing, EndRound);
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Tutorial, HandleTutorialTouch);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Ending, FinishEnding);
		_stateMachine.AddEventHandler(GamePageEvents.Share, GamePageStates.Idle, StartSharing);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Sharing, FinishSharing);
		_game = new Game();
		AddChild(_game);
		_logo = new Logo();
		_logo.y = 60f;
		_labelTapToPlay = new FLabelShadow("Font", TextManager.GetInstance().GetText("TAP_TO_PLAY"));
		_labelTapToPlay.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelTapToPlay.shadowOffsetX = 2f;
		_labelTapToPlay.shadowOffsetY = -2f;
		// Initial placement only; while Idle or Starting, HandleUpdate places the label against
		// the game's bottom layer each frame.
		_labelTapToPlay.y = _logo.y - _logo.height * 0.5f - _labelTapToPlay.textRect.height * 0.25f - Defines.GUI_SPACING;
		_cover = new FSprite("Blank");
		_cover.color = new Color(0f, 0f, 0f);
		_cover.width = Futile.screen.width;
		_cover.height = Futile.screen.height;
		// EndRound later moves this cover to the GUI stage with alpha 0 so Ending can fade it in.
		JumpCarMain.stageTransition.AddChild(_cover);
		float angle = 0f;
		float angleStep = Mathf.PI / 4f;
		for (int i = 0; i < _labelScoreShadow.Length; i++)
		{
			FLabel shadowLabel = new FLabel("Font", "0");
			shadowLabel.scale = 2f;
			shadowLabel.color = new Color(0f, 0f, 0f);
			// Angles step by 45 degrees with radius 2 on even and 4 on odd indices; casting
			// truncates toward zero, so i=1 (45 degrees, radius 4) gives cos*4 = 2.83 and an
			// offset of (2, 2), and i=2 gives (0, 2).
			int radius = ((i % 2 != 0) ? 4 : 2);
			int offsetX = (int)(Mathf.Cos(angle) * radius);
			int offsetY = (int)(Mathf.Sin(angle) * radius);
			shadowLabel.x = offsetX;
			shadowLabel.y = Futile.screen.halfHeight * 0.65f + offsetY;
			AddChild(shadowLabel);
			_labelScoreShadow[i] = shadowLabel;
			angle += angleStep;
		}
		_labelScore = new FLabel("Font", "0");
		_labelScore.scale = 2f;
		_labelScore.color = new Color(1f, 1f, 1f);
		_labelScore.x = 0f;
		_labelScore.y = Futile.screen.halfHeight * 0.65f;
		AddChild(_labelScore);
		CreateButtons();
		if (_buttonShare != null)
		{
			// Kept off-screen until ShowButtons positions it.
			_buttonShare.x = -1000f;
		}
	}

	public override void Start()
	{
		// Entering at Ending with progress 0.5 runs only the second half of the end sequence, so
		// the cover fades in, the logo and buttons appear and FinishEnding then lands in Idle
		// without a finished round.
		_stateMachine.state = GamePageStates.Ending;
		_progress = 0.5f;
		base.Start();
	}

	public override void Begin()
	{
		base.Begin();
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	public override void HandleAddedToStage()
	{
		// Registered only while on stage, and removed again in HandleRemovedFromStage.
		Futile.touchManager.AddSingleTouchTarget(this);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		Futile.touchManager.RemoveSingleTouchTarget(this);
		base.HandleRemovedFromStage();
	}

	private void CreateButtons()
	{
		_buttonsContainer = new FContainer();
		JumpCarMain.stageGui.AddChild(_buttonsContainer);
		_buttonsLeft = new FSpacer(FSpacerType.Horizontal, false);
		_buttonStats = new FButtonScale("Button_Stats", 10f);
		_buttonsLeft.AddChild(_buttonStats);
		_buttonLeaderboardsElementName = "Button_Leaderboards";
		_buttonLeaderboardsDisabledElementName = "Button_Leaderboards_Disabled";
		_buttonLeaderboardsElementName = "Button_Leaderboards_Google_Play";
		_buttonLeaderboardsDisabledElementName = "Button_Leaderboards_Google_Play_Disabled";
		_buttonGooglePlay = new FButtonScale(_buttonLeaderboardsElementName, 10f);
		_buttonsLeft.AddChild(_buttonGooglePlay);
		_buttonLeaderboards = new FButtonScale("Button_Leaderboards_Google_Play_Leaderboards", 10f);
		_buttonAchievements = new FButtonScale("Button_Leaderboards_Google_Play_Achievements", 10f);
		_googlePlayButtonsTray = new GooglePlayButtonsTray(_buttonLeaderboards, _buttonAchievements);
		_googlePlayButtonsTray.Reset();
		// Added as a static child and sent behind, at the same position as _buttonGooglePlay, so
		// it opens out from that button.
		_buttonsLeft.AddStaticChild(_googlePlayButtonsTray);
		_googlePlayButtonsTray.MoveToBack();
		_googlePlayButtonsTray.x = _buttonGooglePlay.x;
		_googlePlayButtonsTray.y = _buttonGooglePlay.y;
		_buttonMedal = new FButtonScale("Medal_Bronze", 10f);
		// Placed in the container rather than a spacer and not drawn; ShowButtons moves it onto
		// the logo's medal, and releasing it opens the stats dialog like _buttonStats.
		_buttonMedal.alpha = 0f;
		_buttonsContainer.AddChild(_buttonMedal);
		_buttonsLeft.UpdatePositions();
		// Anchors the left spacer in the bottom-left corner with one GUI_SPACING margin; the right
		// spacer mirrors this on the right.
		_buttonsLeft.x = -Futile.screen.halfWidth + _buttonsLeft.width * 0.5f + Defines.GUI_SPACING;
		_buttonsLeft.y = -Futile.screen.halfHeight + _buttonsLeft.height * 0.5f + Defines.GUI_SPACING;
		_buttonsRight = new FSpacer(FSpacerType.Horizontal, false);
		_buttonSettings = new FButtonScale("Button_Settings", 10f);
		_buttonsRight.AddChild(_buttonSettings);
		_buttonRate = new FButtonScale("Button_Rate", 10f);
		_buttonsRight.AddChild(_buttonRate);
		_buttonsRight.UpdatePositions();
		_buttonsRight.x = Futile.screen.halfWidth - _buttonsRight.width * 0.5f - Defines.GUI_SPACING;
		_buttonsRight.y = -Futile.screen.halfHeight + _buttonsRight.height * 0.5f + Defines.GUI_SPACING;
		// With the centre half a width beyond the edge, each spacer's inner edge sits exactly on
		// the screen edge, fully out of view.
		_buttonsLeftHidePosX = -Futile.screen.halfWidth - _buttonsLeft.width * 0.5f;
		_buttonsLeftShowPosX = _buttonsLeft.x;
		_buttonsRightHidePosX = Futile.screen.halfWidth + _buttonsRight.width * 0.5f;
		_buttonsRightShowPosX = _buttonsRight.x;
		if (SocialManager.instance.areSocialFeaturesAvailable)
		{
			// The first width fills the gap between the spacers; it is then narrowed to the label
			// width plus four spacings.
			float width = Futile.screen.width - _buttonsLeft.width - _buttonsRight.width - Defines.GUI_SPACING * 6f;
			float height = Futile.atlasManager.GetElementWithName("Button_Purple").sourceRect.height;
			_buttonShare = new FSliceButton(width, height, "Button_Purple", "Button_Purple");
			_buttonShare.AddLabelA("Font", TextManager.GetInstance().GetText("SHARE"), 1f, 0f, new Color(1f, 1f, 1f));
			_buttonShare.width = _buttonShare.labelA.textRect.width + Defines.GUI_SPACING * 4f;
			_buttonShare.labelA.anchorY = 0.4f;
		}
		// Every plain button shares one handler that dispatches by comparing references.
		_buttonSettings.SignalRelease += ButtonReleased;
		_buttonStats.SignalRelease += ButtonReleased;
		_buttonMedal.SignalRelease += ButtonReleased;
		if (_buttonShare != null)
		{
			_buttonShare.SignalRelease += ButtonReleasedSlice;
		}
		if (_buttonGooglePlay != null)
		{
			_buttonGooglePlay.SignalRelease += ButtonReleased;
		}
		_buttonLeaderboards.SignalRelease += ButtonReleased;
		if (_buttonAchievements != null)
		{
			_buttonAchievements.SignalRelease += ButtonReleased;
		}
		_buttonRate.SignalRelease += ButtonReleased;
	}

	private void ButtonReleasedSlice(FSliceButton button)
	{
		if (_buttonShare != null && button == _buttonShare)
		{
			// When not logged in the press only starts a login, so sharing needs a second press
			// afterwards.
			if (SocialManager.instance.IsLoggedIn())
			{
				_bounceButtonShare = false;
				_buttonShare.scale = 1f;
				// Share is registered only for the Idle state.
				_stateMachine.HandleEvent(GamePageEvents.Share);
			}
			else
			{
				SocialManager.instance.LogIn();
			}
		}
	}

	private void ButtonReleased(FButton button)
	{
		if (button == _buttonSettings)
		{
			// Only one dialog at a time; while _dialog is set HandleUpdate skips the game update
			// and touch end raises no Touch event.
			if (_dialog == null)
			{
				PrepDialogOpen();
				_dialog = new DialogSettings();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				JumpCarMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		}
		else if (button == _buttonStats || button == _buttonMedal)
		{
			if (_dialog == null)
			{
				PrepDialogOpen();
				_dialog = new DialogStats();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				JumpCarMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		}
		else if (button == _buttonGooglePlay)
		{
			// The tray toggles only from fully Closed or fully Open; presses in any other tray
			// state do nothing.
			if (_googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Closed)
			{
				_googlePlayButtonsTray.Open(_buttonGooglePlay.x, _buttonGooglePlay.y);
			}
			else if (_googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
			{
				_googlePlayButtonsTray.Close();
			}
		}
		else if (button == _buttonLeaderboards)
		{
			// Set before each external screen is shown (leaderboard, achievements, share).
			Stats.instance.skipNextSessionReset = true;
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
			if (_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
			{
				_googlePlayButtonsTray.Close();
			}
		}
		else if (button == _buttonAchievements)
		{
			Stats.instance.skipNextSessionReset = true;
			ScoresAndAchievementsManager.instance.ShowAchievements();
			if (_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
			{
				_googlePlayButtonsTray.Close();
			}
		}
		else if (button == _buttonRate)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.telbetor.jumpcar");
		}
	}

	/// <summary>
	/// Clearing _buttonsEnabled and the progress lets HandleUpdate slide the spacers out over about
	/// a third of a time unit; the share button shrinks to 0 and is removed, which is why
	/// ShowButtons re-adds it when its container is null.
	/// </summary>
	private void HideButtons()
	{
		if (_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
		{
			_googlePlayButtonsTray.Close();
		}
		_buttonsEnabled = false;
		_buttonsProgress = 0f;
		_buttonMedal.x = -10000f;
		if (_buttonShare != null)
		{
			Go.to(_buttonShare, 0.3f, new TweenConfig().floatProp("scale", 0f).removeWhenComplete());
		}
	}

	/// <summary>
	/// The share button appears only when a result has been shown or a record exists; it bounces
	/// when the logo is blinking the record text, and it grows from scale 0 with the slide unless
	/// instant is set.
	/// </summary>
	private void ShowButtons(bool instant, float delay)
	{
		bool shareButtonShown = false;
		if (_buttonShare != null && (_showGameResult || Stats.instance.scoreRecord > 0))
		{
			if (_buttonShare.container == null)
			{
				AddChild(_buttonShare);
			}
			if (_logo.blinkRecordText)
			{
				_buttonShareProgress = 0f;
				_bounceButtonShare = true;
			}
			else
			{
				_bounceButtonShare = false;
			}
			_buttonShare.x = 0f;
			_buttonShare.scale = 1f;
			shareButtonShown = true;
		}
		// The first show, or one after a full slide-out, re-adds the spacers at their hide
		// positions so the slide starts off-screen.
		if (_buttonsLeft.stage == null)
		{
			_buttonsContainer.AddChild(_buttonsLeft);
			_buttonsContainer.AddChild(_buttonsRight);
			_buttonsLeft.x = _buttonsLeftHidePosX;
			_buttonsRight.x = _buttonsRightHidePosX;
		}
		if (shareButtonShown)
		{
			// With the share button centred, the spacers flank it: share width 200, spacing 10 and
			// left width 100 give -100 - 10 - 50 = -160, leaving 10 units between the spacer and
			// the share button.
			_buttonsLeftShowPosX = -_buttonShare.width * 0.5f - Defines.GUI_SPACING - _buttonsLeft.width * 0.5f;
			_buttonsRightShowPosX = _buttonShare.width * 0.5f + Defines.GUI_SPACING + _buttonsRight.width * 0.5f;
			_buttonShare.scale = 0f;
		}
		else
		{
			_buttonsLeftShowPosX = -_buttonsLeft.width * 0.5f;
			_buttonsRightShowPosX = _buttonsRight.width * 0.5f;
		}
		_buttonsEnabled = true;
		_buttonsProgress = 0f;
		if (_logo.medal != null)
		{
			Vector2 medalPosition = _logo.GetMedalPosition();
			_buttonMedal.x = medalPosition.x;
			_buttonMedal.y = medalPosition.y;
		}
		else
		{
			_buttonMedal.x = -10000f;
		}
		_buttonShowDelay = delay;
		if (instant)
		{
			_buttonsProgress = 1f;
			_buttonsLeft.x = _buttonsLeftShowPosX;
			_buttonsRight.x = _buttonsRightShowPosX;
			if (_buttonShare != null)
			{
				_buttonShare.scale = 1f;
			}
		}
	}

	/// <summary>
	/// Turns off the rate prompt and banner and hides buttons while a dialog is open;
	/// HandleDialogClosed restores all three.
	/// </summary>
	private void PrepDialogOpen()
	{
		AdsManager.instance.uniRatePromptAllowed = false;
		AdsManager.instance.DestroyBanner();
		HideButtons();
	}

	private void HandleDialogClosed(Dialog dialog)
	{
		ShowButtons(false, 0f);
		AdsManager.instance.uniRatePromptAllowed = true;
		AdsManager.instance.CreateBanner();
		// Unsubscribe before dropping the reference so the closed dialog no longer calls back into
		// this page.
		_dialog.DialogClosed -= HandleDialogClosed;
		_dialog.RemoveFromContainer();
		_dialog = null;
	}

	private void StartRound()
	{
		HideButtons();
		AdsManager.instance.uniRatePromptAllowed = false;
		if (!AdsManager.instance.bannersActive)
		{
			AdsManager.instance.CreateBanner();
		}
		AdsManager.instance.CacheInterstitials();
		// The tween removes the label from its container; FinishEnding adds it back.
		Go.to(_labelTapToPlay, 0.3f, new TweenConfig().floatProp("alpha", 0f).removeWhenComplete());
		_logo.Hide();
		_labelScore.text = "0";
		for (int i = 0; i < _labelScoreShadow.Length; i++)
		{
			_labelScoreShadow[i].text = "0";
		}
		_displayedScore = 0;
		ScoresAndAchievementsManager.instance.LoadScores(false);
		SoundPlayer.instance.PauseMusic();
		_game.Intro();
		// Starting waits for both its timer and the logo, so Done fires only once _progress
		// reaches 1 and the logo reports Done.
		_stateMachine.state = GamePageStates.Starting;
		_progress = 0f;
	}

	private void BeginPlaying()
	{
		_logo.RemoveFromContainer();
		_stateMachine.state = GamePageStates.Playing;
		// The game waits for the first touch in Playing, which calls Go.
		_game.state = GameStates.Waiting;
		_progress = 0f;
	}

	private void EndRound()
	{
		JumpCarMain.instance.Flash();
		Stats.instance.gamesPlayed++;
		// Previous is copied before last is overwritten, so it holds the round before this one.
		Stats.instance.scorePrevious = Stats.instance.scoreLast;
		Stats.instance.scoreLast = Stats.instance.scoreGame;
		Stats.instance.UpdateAverage();
		Stats.instance.UpdateRecords();
		Stats.instance.Save();
		ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreLast, Leaderboards.Best_Score);
		_cover.alpha = 0f;
		// Cover starts transparent on the GUI stage; Ending fades it to black over its second half
		// and FinishEnding removes it.
		JumpCarMain.stageGui.AddChild(_cover);
		SoundPlayer.instance.PauseMusic();
		_stateMachine.state = GamePageStates.Ending;
		_progress = 0f;
	}

	private void FinishEnding()
	{
		_cover.RemoveFromContainer();
		LocalAchievements.instance.Check(false);
		// Passes true when the round's score is at least the stored record.
		ScoresAndAchievementsManager.instance.LoadScores(Stats.instance.scoreLast >= Stats.instance.scoreRecord);
		_labelTapToPlay.alpha = 1f;
		_labelTapToPlay.isVisible = false;
		AddChild(_labelTapToPlay);
		// No medal is added on the pass started from Start, since _showGameResult is still false
		// there.
		if (_showGameResult)
		{
			_logo.AddMedal();
		}
		if (_logo.medal != null)
		{
			// When a medal exists the buttons and logo open after a one-unit delay; otherwise
			// Ending has already shown the buttons instantly.
			ShowButtons(false, 1f);
			_logo.Open(1f);
		}
		_showGameResult = true;
		if (_googlePlayButtonsTray != null)
		{
			_googlePlayButtonsTray.Reset();
		}
		_stateMachine.state = GamePageStates.Idle;
		_progress = 0f;
	}

	private void HandleTutorialTouch()
	{
	}

	private void StartSharing()
	{
		HideButtons();
		_logo.Close(false, 0f);
		_labelTapToPlay.alpha = 0f;
		if (_googlePlayButtonsTray != null)
		{
			_googlePlayButtonsTray.Reset();
		}
		Stats.instance.skipNextSessionReset = true;
		// Score uses thousands grouping, so 12345 becomes "12,345" under a culture with comma
		// separators.
		string scoreText = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), Stats.instance.scoreLast.ToString("#,##0"));
		SocialManager.instance.Share(scoreText);
		_stateMachine.state = GamePageStates.Sharing;
	}

	private void FinishSharing()
	{
		ShowButtons(false, 0f);
		_logo.Open(0f);
		_labelTapToPlay.alpha = 1f;
		_stateMachine.state = GamePageStates.Idle;
	}

	public override void HandleUpdate()
	{
		if (_dialog == null)
		{
			// The game is frozen while a dialog is open, but the page states below keep running.
			_game.Update(JumpCarMain.time);
		}
		switch (_stateMachine.state)
		{
		case GamePageStates.Idle:
			_labelTapToPlay.y = _game.bottomLayerY - _labelTapToPlay.height * 0.5f + 2f;
			_tapToPlayMessageProgress -= JumpCarMain.time;
			// Toggles visibility every 0.5 units, giving a steady blink while Idle.
			if (_tapToPlayMessageProgress <= 0f)
			{
				_labelTapToPlay.isVisible = !_labelTapToPlay.isVisible;
				_tapToPlayMessageProgress = 0.5f;
			}
			_logo.Update(JumpCarMain.time);
			break;
		case GamePageStates.Starting:
			_progress += JumpCarMain.time;
			_logo.Update(JumpCarMain.time);
			_labelTapToPlay.y = _game.bottomLayerY - _labelTapToPlay.height * 0.5f + 2f;
			if (_progress >= 1f && _logo.state == Logo.LogoStates.Done)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
		case GamePageStates.Playing:
		{
			// Reset each frame and set again while the finger is down, so the game sees the touch
			// only while it is held.
			_game.touched = false;
			if (_touched)
			{
				if (_game.state == GameStates.Waiting)
				{
					_game.Go();
				}
				_game.touched = true;
			}
			// The score label fades in once the score reaches 2; Ending sets its alpha back to 0.
			if (Stats.instance.scoreGame >= 2 && _labelScore.alpha <= 0f)
			{
				Go.to(_labelScore, 0.3f, new TweenConfig().floatProp("alpha", 1f));
				for (int i = 0; i < _labelScoreShadow.Length; i++)
				{
					Go.to(_labelScoreShadow[i], 0.3f, new TweenConfig().floatProp("alpha", 1f));
				}
			}
			if (Stats.instance.scoreGame != _displayedScore)
			{
				// Large gaps close 10 at a time, then by 1: a jump from 0 to 25 shows 10, 20, 21,
				// 22, 23, 24, 25 over seven frames.
				if (Stats.instance.scoreGame - _displayedScore > 10)
				{
					_displayedScore += 10;
				}
				else
				{
					_displayedScore++;
				}
				_labelScore.text = _displayedScore.ToString("#,##0");
				for (int j = 0; j < _labelScoreShadow.Length; j++)
				{
					_labelScoreShadow[j].text = _labelScore.text;
				}
			}
			if (_game.state == GameStates.Game_Over)
			{
				_stateMachine.HandleEvent(GamePageEvents.Game_Over);
			}
			break;
		}
		case GamePageStates.Tutorial:
			break;
		case GamePageStates.Ending:
		{
			float previousProgress = _progress;
			// At 0.75 per unit Ending lasts about 1.33 units from 0, with the cover fading in over
			// the half from 0.5 to 1.
			_progress += 0.75f * JumpCarMain.time;
			if (_progress > 0.5f)
			{
				float t = (_progress - 0.5f) * 2f;
				_cover.alpha = NMMath.Lerp(0f, 1f, NMMath.C_curve(t));
			}
			// Checking the crossing from previousProgress runs each milestone once; entering at
			// 0.5 from Start does not cross 0.5, so no interstitial is shown then.
			if (previousProgress < 0.5f && _progress >= 0.5f)
			{
				AdsManager.instance.uniRatePromptAllowed = true;
				if (Stats.instance.scoreSessionRecord > 0)
				{
					AdsManager.instance.ShowInterstitial("PageTitle");
				}
			}
			if (previousProgress < 0.75f && _progress >= 0.75f)
			{
				_labelScore.alpha = 0f;
				for (int k = 0; k < _labelScoreShadow.Length; k++)
				{
					_labelScoreShadow[k].alpha = 0f;
				}
				int rank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
				// A ranked result leaves the buttons hidden here; FinishEnding shows them after
				// the medal is added. The first pass through Ending only has _showGameResult false, so
				// no medal is shown then.
				bool isRanked = rank >= 0 && _showGameResult;
				_logo.Show(_showGameResult, !isRanked);
				_logo.Update(0f);
				AddChild(_logo);
				_buttonsLeft.y = _logo.y - _logo.height * 0.5f + _buttonsLeft.height * 0.5f + Defines.GUI_SPACING * 3f;
				_buttonsRight.y = _buttonsLeft.y;
				if (_buttonShare != null)
				{
					_buttonShare.y = _buttonsLeft.y;
				}
				if (!isRanked)
				{
					ShowButtons(true, 0f);
				}
				// The next game is set up at the 0.75 mark, while the cover is fading in.
				_game.StartNewGame();
			}
			if (_progress >= 1f)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
		}
		case GamePageStates.Sharing:
			_logo.Update(JumpCarMain.time);
			SocialManager.instance.Update(JumpCarMain.time);
			// Sharing ends once the social manager reports Idle again.
			if (SocialManager.instance.state == SocialManagerStates.Idle)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
		}
		if (_buttonsEnabled)
		{
			if (_buttonShowDelay > 0f)
			{
				_buttonShowDelay -= JumpCarMain.time;
				// Returning ends HandleUpdate here, so no button movement or scaling happens
				// during the delay.
				return;
			}
			float scale = 1f;
			if (_buttonsProgress < 1f)
			{
				_buttonsProgress += JumpCarMain.time * 3f;
				_buttonsLeft.x = NMMath.Lerp_ease(_buttonsLeftHidePosX, _buttonsLeftShowPosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
				_buttonsRight.x = NMMath.Lerp_ease(_buttonsRightHidePosX, _buttonsRightShowPosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
				// Clamped after the positions are set, so the scale below never exceeds 1.
				_buttonsProgress = Mathf.Min(_buttonsProgress, 1f);
				scale = NMMath.Lerp(0f, 1f, _buttonsProgress);
			}
			if (_bounceButtonShare)
			{
				_buttonShareProgress += JumpCarMain.time * 5f;
				if (_buttonShare != null)
				{
					// Clamp01 keeps only the positive half of the sine, adding up to 0.1 (at
					// progress pi/2) and holding the base scale during the negative half.
					float bouncedScale = scale + Mathf.Clamp01(Mathf.Sin(_buttonShareProgress) * 0.1f);
					_buttonShare.scale = bouncedScale;
				}
			}
			else if (_buttonShare != null)
			{
				_buttonShare.scale = scale;
			}
		}
		else if (_buttonsLeft.stage != null)
		{
			_buttonsProgress += JumpCarMain.time * 3f;
			_buttonsLeft.x = NMMath.Lerp_ease(_buttonsLeftShowPosX, _buttonsLeftHidePosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
			_buttonsRight.x = NMMath.Lerp_ease(_buttonsRightShowPosX, _buttonsRightHidePosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
			// Once removed, the stage check above stops this branch and lets ShowButtons re-add
			// the spacers off-screen.
			if (_buttonsProgress >= 1f)
			{
				_buttonsLeft.RemoveFromContainer();
				_buttonsRight.RemoveFromContainer();
			}
		}
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		_touched = true;
		// Returning true takes the touch, so this page receives its ended or canceled call.
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		// Only Idle with no dialog raises Touch; during a round touches act only through _touched.
		if (_stateMachine.state == GamePageStates.Idle && _dialog == null)
		{
			_stateMachine.HandleEvent(GamePageEvents.Touch);
		}
		_touched = false;
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		// A canceled touch is handled as an ended one, so _touched is always cleared.
		HandleSingleTouchEnded(touch);
	}
}
