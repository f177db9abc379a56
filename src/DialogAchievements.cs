/*
 * Builds an achievements list as a dialog. Each AchievementView row shows a badge and wrapped
 * text. An incomplete achievement is dimmed and shows a radial progress wipe and a percentage. A
 * hidden one is blanked with a question mark. DialogAchievements stacks a header, a completion
 * line and a fixed sequence of rows in a vertical spacer over a slice-sprite background. When that
 * background is taller than the screen, an RXScroller moves the dialog's y from touch drags in
 * Update, with the close button and header held near the top of the screen. The scroll position is
 * kept in a static field on closing, so the next instance reopens at the same place.
 */
using UnityEngine;

public class AchievementView : FSpacer {
	private FSprite _badge;
	private FRadialWipeSprite _progress;
	private FLabel _progressLabel;
	private FLabelWrap _text;

	/// <summary>
	/// Lays out one row of width maxWidth; hidden blanks the text and badge even for a completed
	/// achievement.
	/// </summary>
	public AchievementView(LocalAchievement achievement, float maxWidth, bool hidden) : base(FSpacerType.Horizontal, false) {
		marginTop = Defines.GUI_SPACING * 2;
		marginBottom = Defines.GUI_SPACING * 2;
		marginLeft = Defines.GUI_SPACING * 2;
		marginRight = Defines.GUI_SPACING * 2;
		spacing = Defines.GUI_SPACING;
		autoUpdate = false;

		// Falls back to a bronze medal image when the atlas lacks the badge element.
		string badge = "Achievement";
		if(!Futile.atlasManager.DoesContainElementWithName(badge)) {
			Debug.Log("WARNING: Unknown achievement image: " + badge);
			badge = "Medal_Bronze";
		}
		_badge = new FSprite(badge);
		AddChild(_badge);

		FTextParams tp = new FTextParams();
		tp.lineHeightOffset = 0;
		string textName = LocalAchievements.instance.GetAchievementText(achievement.achievementId);
		if (hidden) {
			textName = string.Empty;
		}
		// Wrap width leaves room for the badge and four GUI spacings: maxWidth 600, badge 100 and
		// spacing 10 give 460.
		_text = new FLabelWrap("Font", textName, maxWidth - _badge.width - Defines.GUI_SPACING * 4, tp);
		_text.color = Defines.TEXT_COLOR;
		// Anything under 100 percent counts as not yet earned and gets fainter text.
		if (achievement.percentageReported < 100.0f) {
			_text.alpha = 0.7f;
		}
		// Left-anchored so the x set below is the text's left edge.
		_text.anchorX = 0.0f;
		AddChild(_text);

		// Laid out once before the width is forced to maxWidth; the badge and text are then placed
		// by hand from the left edge, the text two spacings right of the badge.
		UpdatePositions();
		
		width = maxWidth;
		_badge.x = -width * 0.5f + _badge.width * 0.5f + Defines.GUI_SPACING;
		
		_text.x = _badge.x + _badge.width * 0.5f + Defines.GUI_SPACING * 2.0f;

		// Backing shadow covering the whole row, sized from the height the layout produced.
		FSliceSprite shadow = new FSliceSprite("Shadow", maxWidth, height, 10, 10, 10, 10);
		shadow.color = Color.black;
		shadow.alpha = 0.5f;
		AddStaticChild(shadow);
		shadow.MoveToBack();

		// Only applies when the badge is taller: a badge 100 high and text 60 high put the text at
		// y 20.
		if (_badge.height > _text.textRect.height) {
			_text.y = (_badge.height - _text.textRect.height) * 0.5f;
		}

		// The hidden case takes precedence over progress display.
		if (hidden) {
			_badge.color = Color.black;
			_badge.alpha = 0.25f;
			FLabel ql = new FLabel("Font", "?");
			ql.scale = 0.7f;
			ql.x = _badge.x;
			ql.y = _badge.y;
			AddStaticChild(ql);
		}
		else if (achievement.percentageReported < 100.0f) {
			_badge.color = Color.black;
			_badge.alpha = 0.25f;
			// The same badge image is drawn over the darkened badge as a radial wipe of the
			// reported fraction: 42.6 percent wipes 0.426 of it and the label reads 43%.
			float progress = achievement.percentageReported / 100.0f;
			_progress = new FRadialWipeSprite(badge, true, 0.0f, progress);
			_progress.alpha = 0.6f;
			_progress.x = _badge.x;
			_progress.y = _badge.y;
			AddStaticChild(_progress);
			FLabel progressLabel = new FLabel("Font", string.Format ("{0}%", achievement.percentageReported.ToString("N0")));
			progressLabel.x = _badge.x;
			progressLabel.y = _badge.y;
			AddStaticChild(progressLabel);
		}

	}

}





public class DialogAchievements : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface {
	private FLabelShadow _header;
	private FSliceSprite _dialog;
	private FButtonScale _buttonClose;
	private FSprite _headerBar;
	private float _maxButtonCloseY;

	private RXScroller _scroller;
	private float _scrollSpeed;
	private float _scrollStartX;
	private float _scrollStartY;
	private float _scrollPreviousY;
	private float _boundsMin;
	private float _boundsMax;

	/// <summary>
	/// Static so the position carries over between instances; MaxValue means never scrolled, and
	/// the Min with boundsMax below turns it into the starting end of the list.
	/// </summary>
	private static float _lastScrollPositionAchievements = float.MaxValue;

	public DialogAchievements () : base("DialogAchievements")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		// The darkener is a plain sprite here, so it does not take touches.
		_darkenConsumesClicks = false;


		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING * 2;
		spacer.marginTop = Defines.GUI_SPACING * 2;
		spacer.marginBottom = Defines.GUI_SPACING * 2;
		spacer.marginLeft = Defines.GUI_SPACING * 3;
		spacer.marginRight = Defines.GUI_SPACING * 3;
		// Laid out once by the explicit UpdatePositions call after every row is added.
		spacer.autoUpdate = false;
		AddChild (spacer);

		//-- Wordings
		float lineWidth = Futile.screen.width - (Defines.GUI_SPACING * 8);

		_header = Effects.CreateHeader(TextManager.GetInstance().GetText("ACHIEVEMENTS"));
		spacer.AddChild(_header);

		string completionLabel = TextManager.GetInstance().GetText("STATS_TRAY_GAME_COMPLETION");
		// The localized template receives the completion value with one decimal, so 57.26 becomes
		// 57.3.
		completionLabel = string.Format(completionLabel, LocalAchievements.instance.CalcCompletion().ToString("N1"));
		FLabel completion = new FLabel("Font", completionLabel);
		completion.color = Defines.TEXT_COLOR;
		Effects.ScaleToFitWidth(completion, lineWidth);
		spacer.AddChild(completion);

		// Rows appear in call order; all twenty-six are visible since none passes hidden.
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Good_Start);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Crash);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Bronze_Start);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Bronze_100);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Silver_Start);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Silver_100);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Gold_Start);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Gold_100);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Diamond_Start);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Diamond_100);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Jump_Pro);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Jump_Master);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Jumps_1k);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Jumps_10k);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Jumps_100k);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Triple);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Ten);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Red);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Purple);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Yellow);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Black);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Orange);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Dont_Jump);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Pro);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Master);
		AddAchievementToSpacer(spacer, lineWidth, Achievements.Triple_Digits);

		spacer.UpdatePositions();
		
		//Dialog BG
		_dialog = new FSliceSprite("Dialog", spacer.width, spacer.height, 20, 20, 20, 20);
		AddChild(_dialog);
		_dialog.MoveToBack();

		if (_dialog.height > Futile.screen.height) {
			// Example with half screen height 400, dialog height 1200 and spacing 10: bounds run
			// from -220 to 220. A first open clamps MaxValue to 220, so y is -220 and the dialog's
			// top edge sits 20 below the screen top.
			_scroller = new RXScroller(0, Futile.screen.halfHeight - _dialog.height * 0.5f - Defines.GUI_SPACING * 2, -Futile.screen.halfHeight + _dialog.height * 0.5f + Defines.GUI_SPACING * 2);
			float scrollPos = _lastScrollPositionAchievements;
			scrollPos = Mathf.Min(scrollPos, _scroller.boundsMax);
			_scroller.SetPos(scrollPos);
		}

		_headerBar = new FSprite("Blank");
		_headerBar.color = Color.black;
		_headerBar.alpha = 0.3f;
		_headerBar.width = Futile.screen.width * 2;
		// Darkening strip twice the screen width, 10 taller than the scaled header text.
		_headerBar.height = _header.textRect.height * _header.scale + 10;
		_headerBar.y = _header.y;

		spacer.AddStaticChild(_headerBar);

		//Closebutton
		_buttonClose = new FButtonScale("Button_Close", 10);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3);

		_buttonClose.data = "Close";
		// Right edge of the dialog, inset by three quarters of the button's width, level with the
		// header.
		_buttonClose.x = _dialog.width  * 0.5f - _buttonClose.sprite.width * 0.75f;
		_buttonClose.y = _header.y;
		// Layout y of the button; Update never lets it rise above this.
		_maxButtonCloseY = _buttonClose.y;

		spacer.AddStaticChild(_buttonClose);
		_header.MoveToFront();

		// Header is squeezed horizontally once it exceeds half of the dialog width left after 2.75
		// button widths.
		float headerWidth = _dialog.width - (_buttonClose.sprite.width * 2) - (_buttonClose.sprite.width * 0.75f);
		headerWidth /= 2.0f;
		if (_header.width > headerWidth) {
			_header.scaleX = (headerWidth / _header.width) * 2.0f;
		}

	}

	private void AddAchievementToSpacer(FSpacer spacer, float lineWidth, Achievements achievementId, bool hidden = false) {
		LocalAchievement achievement = LocalAchievements.instance.GetAchievement(achievementId);
		AchievementView av = new AchievementView(achievement, lineWidth, hidden);
		spacer.AddChild(av);
	}

	public override void Show (DialogAnimations animation)
	{
		base.Show(animation);
	}

	/// <summary>
	/// Touch input and Update, which also handles Escape, are only hooked up when the list scrolls;
	/// the close button listener is always added.
	/// </summary>
	public override void HandleAddedToStage() {
		if (_scroller != null) {
			EnableSingleTouch();
			ListenForUpdate(Update);
		}
		_buttonClose.SignalRelease += HandleButtonRelease;

		base.HandleAddedToStage();
	}

	private void HandleButtonRelease(FButton button)
	{
		if(button == _buttonClose)
		{
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;

			// Saves the scroll position for the next instance and stops dragging and per-frame
			// updates.
			if(_scroller != null) {
				_lastScrollPositionAchievements = _scroller.GetPos();
				DisableSingleTouch();
				RemoveListenForUpdate();
			}

			// Unsubscribes so further presses do nothing while closing; HandleAddedToStage
			// subscribes again if the dialog is added anew.
			_buttonClose.SignalRelease -= HandleButtonRelease;
		}
	}

	public void Update() {
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			HandleButtonRelease(_buttonClose);
		}
		
		_scroller.Update();

		// Sets x and y every frame: the dialog moves opposite to the scroll position.
		x = 0.0f;
		y = -_scroller.GetPos();

		//-- header bar and close button need to be updated here
		_buttonClose.y = -y + Futile.screen.halfHeight - _buttonClose.sprite.height * 0.5f - Defines.GUI_SPACING;
		_buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);
		_header.y = _buttonClose.y;
		_headerBar.y = _buttonClose.y;
		// Bar fades in as the button drops below its layout position: 0 there, 0.35 after 50
		// units, so 25 units gives 0.175.
		_headerBar.alpha = NMMath.Lerp(0, 0.35f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50.0f));
	}

	//Mouse stuff
	public bool HandleSingleTouchBegan(FTouch touch) {
		// Returning true claims the touch so its moves and end are delivered here.
		_scroller.BeginDrag(touch.position.y);
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch) {
		_scroller.UpdateDrag(touch.position.y);
	}

	public void HandleSingleTouchEnded(FTouch touch) {
		_scroller.EndDrag(touch.position.y);
	}

	/// <summary>
	/// Treated as an end so the scroller is not left mid-drag.
	/// </summary>
	public void HandleSingleTouchCanceled(FTouch touch) {
		HandleSingleTouchEnded(touch);
	}

}
