/*
 * Builds and runs the settings dialog: a vertical layout holding a sound-effects checkbox, an
 * optional vibration checkbox with a wrapped note, a two-step graphics quality selector between
 * divider lines, a credits button and a corner close button. The constructor lays out every child
 * first, then sizes the sliced background from the finished layout and places the close button
 * against that size. Button handlers are attached when the dialog enters the stage and detached
 * when it leaves. Every release goes through one dispatcher that compares the sender against the
 * stored button fields. Each toggle writes the shared Settings instance, saves it at once and
 * refreshes its on-screen state.
 */
using System;
using UnityEngine;

public class DialogSettings : Dialog
{
	/// <summary>
	/// Sliced background, created after the layout so it can take the layout's measured size.
	/// </summary>
	FSliceSprite _dialog;

	FButtonScale _buttonClose;
	/// <summary>
	/// Stays null when the vibration option is hidden, which is why each subscription to it is
	/// null-checked.
	/// </summary>
	FButton _buttonSoundFx;
	FButton _buttonVibration;
	FButtonScale _buttonReset;
	FButtonScale _buttonCredits;
	/// <summary>
	/// Kept as a field so UpdateQuality can run its layout again after the label text changes
	/// width.
	/// </summary>
	FSpacer _qualitySpacer;
	FButtonScale _buttonPrevQuality;
	FLabel _labelQuality;
	FButtonScale _buttonNextQuality;

	/// <summary>
	/// Non-null only while the credits dialog is open; HandleUpdate checks it so Escape is left to
	/// that dialog instead of closing this one.
	/// </summary>
	Dialog _dialogCredits;

	public DialogSettings() : base("DialogSettings")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer mainSpacer = new FSpacer(FSpacerType.Vertical);
		mainSpacer.spacing = Defines.GUI_SPACING;
		mainSpacer.marginTop = Defines.GUI_SPACING * 4.0f;
		mainSpacer.marginBottom = Defines.GUI_SPACING * 4.0f;
		mainSpacer.marginLeft = Defines.GUI_SPACING * 3.0f;
		mainSpacer.marginRight = Defines.GUI_SPACING * 3.0f;
		AddChild(mainSpacer);

		// Header
		FLabelShadow labelHeader = Effects.CreateHeader(TextManager.GetInstance().GetText("SETTINGS"));
		mainSpacer.AddChild(labelHeader);
		// Widest content allowed is the screen width minus eight spacing units, e.g. a width of
		// 320 with spacing 5 gives 280. It also caps the dialog width further down.
		float titleMaxWidth = Futile.screen.width - Defines.GUI_SPACING * 8.0f;

		// Sound fx
		FSpacer soundFxSpacer = new FSpacer(FSpacerType.Horizontal);
		soundFxSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		FLabel labelSoundFx = new FLabel("Font", TextManager.GetInstance().GetText("SOUND_FXS"));
		labelSoundFx.color = Defines.TEXT_COLOR;
		soundFxSpacer.AddChild(labelSoundFx);
		_buttonSoundFx = new FButton("Checkbox_On");
		_buttonSoundFx.sprite.color = Defines.TEXT_COLOR;
		soundFxSpacer.AddChild(_buttonSoundFx);
		// Sets the checkbox image from the saved setting, since the sprite name given to the
		// constructor is only a starting element.
		UpdateSoundFxButton();

		// Laid out before being added, so its measured size is known when mainSpacer lays out its
		// rows.
		soundFxSpacer.UpdatePositions();
		mainSpacer.AddChild(soundFxSpacer);

		if (Settings.instance.showVibrationOption == true)
		{
			// Vibration
			FSpacer vibrationSpacer = new FSpacer(FSpacerType.Vertical);
			FSpacer vibrationTopSpacer = new FSpacer(FSpacerType.Horizontal);
			vibrationTopSpacer.spacing = Defines.GUI_SPACING * 2.0f;
			FLabel labelVibration = new FLabel("Font", TextManager.GetInstance().GetText("VIBRATION"));
			labelVibration.color = Defines.TEXT_COLOR;
			vibrationTopSpacer.AddChild(labelVibration);
			_buttonVibration = new FButton("Checkbox_On");
			_buttonVibration.sprite.color = Defines.TEXT_COLOR;
			vibrationTopSpacer.AddChild(_buttonVibration);
			UpdateVibrationButton();
			vibrationTopSpacer.UpdatePositions();
			vibrationSpacer.AddChild(vibrationTopSpacer);

			// Device info
			FLabelWrap labelVibrationDevice = new FLabelWrap("Font", TextManager.GetInstance().GetText("VIBRATION_SUPPORTED_DEVICES"),
															 titleMaxWidth * 1.0f / 0.7f - Defines.GUI_SPACING * 4.0f);
			// The wrap width was divided by 0.7 because the label is scaled to 0.7 here, so on
			// screen it spans titleMaxWidth minus 2.8 spacing units. With 280 and 5 that is 360
			// unscaled and 252 shown.
			labelVibrationDevice.scale = 0.7f;
			labelVibrationDevice.color = Defines.TEXT_COLOR;
			labelVibrationDevice.anchorY = 0.25f;
			vibrationSpacer.AddChild(labelVibrationDevice);
			
			vibrationSpacer.UpdatePositions();
			mainSpacer.AddChild(vibrationSpacer);
		}
		// Spacer
		FSprite spacer = new FSprite("Blank");
		// Invisible 1 by 3 sprite that only adds a small vertical gap before the divider.
		spacer.width = 1.0f;
		spacer.height = 3.0f;
		spacer.alpha = 0.0f;
		mainSpacer.AddChild(spacer);

		FSprite lineSprite = new FSprite("Blank");
		// Divider line at three quarters of the content width and 30% opacity; the same recipe is
		// repeated below the quality row.
		lineSprite.width = titleMaxWidth * 0.75f;
		lineSprite.height = 2.0f;
		lineSprite.alpha = 0.3f;
		mainSpacer.AddChild(lineSprite);

		FLabel labelGfxQuality = new FLabel("Font", TextManager.GetInstance().GetText("GFX_QUALITY"));
		labelGfxQuality.color = Defines.TEXT_COLOR;
		Effects.ScaleToFitWidth(labelGfxQuality, titleMaxWidth);

		mainSpacer.AddChild(labelGfxQuality);

		_qualitySpacer =  new FSpacer(FSpacerType.Horizontal);
		_qualitySpacer.spacing = Defines.GUI_SPACING * 1.0f;
		// The arrow buttons get a single-space caption instead of text.
		_buttonPrevQuality = Effects.CreateBigButton("Button_Prev", " ");
		_qualitySpacer.AddChild(_buttonPrevQuality);
		// Starts empty; UpdateQuality fills in the LOW or HIGH text right after the row is built.
		_labelQuality = new FLabel("Font", string.Empty);
		_labelQuality.color = Defines.TEXT_COLOR;
		_qualitySpacer.AddChild(_labelQuality);
		_buttonNextQuality = Effects.CreateBigButton("Button_Next", " ");
		_qualitySpacer.AddChild(_buttonNextQuality);
		_qualitySpacer.UpdatePositions();
		mainSpacer.AddChild(_qualitySpacer);

		// Must run after _qualitySpacer and _labelQuality exist, since it writes the label and
		// lays out the row again.
		UpdateQuality();

		lineSprite = new FSprite("Blank");
		lineSprite.width = titleMaxWidth * 0.75f;
		lineSprite.height = 2.0f;
		lineSprite.alpha = 0.3f;
		mainSpacer.AddChild(lineSprite);

		// Buttons
		FSpacer buttonsSpacer = new FSpacer(FSpacerType.Vertical);
		buttonsSpacer.marginTop = Defines.GUI_SPACING * 1.0f;
		buttonsSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		mainSpacer.AddChild(buttonsSpacer);

		_buttonCredits = Effects.CreateBigButton("Button_Blue", TextManager.GetInstance().GetText("CREDITS"));
		buttonsSpacer.AddChild(_buttonCredits);

		buttonsSpacer.UpdatePositions();
		// mainSpacer is laid out last so its width and height cover all rows before they size the
		// background.
		mainSpacer.UpdatePositions();

		_buttonClose = new FButtonScale("Button_Close", 10);
		// Dialog width is the larger of the header width plus five close-button widths and the
		// content width, capped at titleMaxWidth. E.g. a header of 150 and a close button of 30
		// give 300, content gives 260, and a cap of 280 leaves 280.
		float dialogWidth = Mathf.Max(labelHeader.textRect.width + _buttonClose.sprite.width * 5.0f,
										   mainSpacer.width);
		if (dialogWidth > titleMaxWidth)
		{
			dialogWidth = titleMaxWidth;
		}
		_dialog = new FSliceSprite("Dialog", dialogWidth, mainSpacer.height, 20, 20, 20, 20);
		AddChild(_dialog);

		// The background was added after the content, so it is moved to the back to draw beneath
		// it.
		_dialog.MoveToBack();

		FitToScreen(mainSpacer.height);

		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		// Widens the close button's touch area by 3 beyond its hit rect.
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3.0f);
		// This value is copied into _lastPressedButtonData when the close button is released.
		_buttonClose.data = "Close";
		// Places the close button near the top-right corner, inset from both edges by three
		// quarters of its own size.
		_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.75f;
		_buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height * 0.75f;
		// Added only after the background was sized from mainSpacer.height, so it does not change
		// that size.
		mainSpacer.AddStaticChild(_buttonClose);

		float headerWidth = _dialog.width - (_buttonClose.sprite.width * 2.5f);
		headerWidth /= 2.0f;
		if (labelHeader.width > headerWidth)
		{
			labelHeader.scaleX = (headerWidth / labelHeader.width) * 2.0f;
		}
	}

	/// <summary>
	/// Each subscription here is paired with one in HandleRemovedFromStage; optional buttons are
	/// skipped while null.
	/// </summary>
	public override void HandleAddedToStage()
	{
		_buttonSoundFx.SignalRelease += HandleButtonRelease;
		if (_buttonVibration != null)
		{
			_buttonVibration.SignalRelease += HandleButtonRelease;
		}
		_buttonCredits.SignalRelease += HandleButtonRelease;
		if (_buttonReset != null)
		{
			_buttonReset.SignalRelease += HandleButtonRelease;
		}
		if (_buttonPrevQuality != null)
		{
			_buttonPrevQuality.SignalRelease += HandleButtonRelease;
		}
		if (_buttonNextQuality != null)
		{
			_buttonNextQuality.SignalRelease += HandleButtonRelease;
		}

		_buttonClose.SignalRelease += HandleButtonRelease;

		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		_buttonSoundFx.SignalRelease -= HandleButtonRelease;
		if (_buttonVibration != null)
		{
			_buttonVibration.SignalRelease -= HandleButtonRelease;
		}
		_buttonCredits.SignalRelease -= HandleButtonRelease;
		if (_buttonReset != null)
		{
			_buttonReset.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonPrevQuality != null)
		{
			_buttonPrevQuality.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonNextQuality != null)
		{
			_buttonNextQuality.SignalRelease -= HandleButtonRelease;
		}

		_buttonClose.SignalRelease -= HandleButtonRelease;

		base.HandleRemovedFromStage();
	}

	/// <summary>
	/// Single handler for every button; it branches on which stored field the sender matches.
	/// </summary>
	void HandleButtonRelease(FButton button)
	{
		if (button == _buttonReset)
		{
			Dialog confirmDialog = new DialogYesNo(TextManager.GetInstance().GetText("RESET_HEADER"), 
			                                       TextManager.GetInstance().GetText("RESET_ARE_YOU_SURE"),
			                                       TextManager.GetInstance().GetText("YES"), 
			                                       TextManager.GetInstance().GetText("NO"));
			confirmDialog.Show();
			confirmDialog.DialogClosed += (Dialog dialog) =>
			{
				if (confirmDialog.lastPressedButtonData.Equals("Yes") == true)
				{
					// Reset game
					Stats.instance.Reset();
					Stats.instance.Save();
					Settings.instance.Reset();
					Settings.instance.Save();
					LocalAchievements.instance.Reset();
					LocalAchievements.instance.Save();
					// Update button
					UpdateSoundFxButton();
				}
				// Remove dialog
				dialog.RemoveFromContainer();
			};
			
			AddChild(confirmDialog);
		}
		else if (button == _buttonCredits)
		{
			// A new credits dialog is built on every press and attached as a child of this dialog.
			_dialogCredits = new DialogCredits();
			_dialogCredits.Show();
			// Closing the credits removes it and clears the field, which lets Escape close this
			// dialog again.
			_dialogCredits.DialogClosed += (Dialog dialog) =>
			{
				dialog.RemoveFromContainer();
				_dialogCredits = null;
			};
			
			AddChild(_dialogCredits);
		}
		else if (button == _buttonSoundFx)
		{
			Settings.instance.soundFxOn = !Settings.instance.soundFxOn;
			Settings.instance.Save();
			// Refreshing the button also applies the matching volume to the Sound FXs group before
			// the click below is played.
			UpdateSoundFxButton();

			SoundPlayer.instance.PlaySound("Button");
		}
		else if (button == _buttonVibration)
		{
			Settings.instance.vibrationOn = !Settings.instance.vibrationOn;
			Settings.instance.Save();
			UpdateVibrationButton();

			SoundPlayer.instance.PlaySound("Button");
		}
		else if (button == _buttonClose)
		{
			Hide();

			_lastPressedButtonData = button.data;

			if (_buttonClose != null)
			{
				// Hide runs and the close data is recorded first; unsubscribing right away keeps a
				// second release arriving before removal from calling Hide again. The later
				// unsubscribe in HandleRemovedFromStage then has nothing to remove, which C#
				// events allow.
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
		else if (button == _buttonNextQuality || button == _buttonPrevQuality)
		{
			// With only two levels, either arrow flips between them. Low switches to Unity quality
			// index 2 at 60 fps, and any other level switches to index 0 at 30 fps; the true
			// argument also applies the expensive changes.
			if (Settings.instance.qualityLevel == QualityLevel.Low)
			{
				Settings.instance.qualityLevel = QualityLevel.High;
				QualitySettings.SetQualityLevel(2, true);
				Application.targetFrameRate = 60;
			}
			else
			{
				Settings.instance.qualityLevel = QualityLevel.Low;
				QualitySettings.SetQualityLevel(0, true);
				Application.targetFrameRate = 30;
			}
			Settings.instance.Save();
			UpdateQuality();
		}
	}

	public override void HandleUpdate()
	{
		base.HandleUpdate();
		// Escape acts as the close button unless the credits dialog is open.
		if (Input.GetKeyUp(KeyCode.Escape) == true && _dialogCredits == null)
		{
			HandleButtonRelease(_buttonClose);
		}
	}

	/// <summary>
	/// Shows the localized name of the current level; a level other than Low or High leaves the
	/// text as it was. The row is laid out again because the label width changes.
	/// </summary>
	void UpdateQuality()
	{
		switch (Settings.instance.qualityLevel)
		{
			case QualityLevel.Low:
				_labelQuality.text = TextManager.GetInstance().GetText("LOW");
				break;
			case QualityLevel.High:
				_labelQuality.text = TextManager.GetInstance().GetText("HIGH");
				break;
		}
		_qualitySpacer.UpdatePositions();
	}
	
	void UpdateSoundFxButton()
	{
		if (Settings.instance.soundFxOn == true)
		{
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		}
		else
		{
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
		}
		// Also mutes or restores the Sound FXs volume, so the call in the constructor applies the
		// saved setting as soon as the dialog is built.
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn == true ? 1.0f : 0.0f);
	}

	/// <summary>
	/// Both callers reach this only when _buttonVibration exists: the constructor inside the
	/// vibration branch and the handler when that button was released.
	/// </summary>
	void UpdateVibrationButton()
	{
		if (Settings.instance.vibrationOn == true)
		{
			_buttonVibration.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		}
		else
		{
			_buttonVibration.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
		}
	}
}
