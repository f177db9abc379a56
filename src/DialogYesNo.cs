/*
 * Builds a confirmation dialog with a header, wrapped text and up to two buttons. It reports which
 * one was pressed through _lastPressedButtonData, set to that button's data, "No" or "Yes".
 * Release handlers are attached in Opened and removed on the first release, which also hides the
 * dialog. Escape counts as pressing No when that button exists.
 */
using System;
using UnityEngine;

public class DialogYesNo : Dialog
{
	FSliceSprite _dialog;
	FLabelShadow _header;
	FLabelWrap _text;
	FButton _buttonNo;
	FButton _buttonYes;

	public DialogYesNo(string header, string text, string yes, string no) : base("DialogYesNo")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer mainSpacer = new FSpacer(FSpacerType.Vertical);
		mainSpacer.spacing = Defines.GUI_SPACING * 2;
		mainSpacer.marginTop = Defines.GUI_SPACING * 3.0f;
		mainSpacer.marginBottom = Defines.GUI_SPACING * 3.0f;
		mainSpacer.marginLeft = Defines.GUI_SPACING * 4.0f;
		mainSpacer.marginRight = Defines.GUI_SPACING * 4.0f;
		AddChild(mainSpacer);

		_header = Effects.CreateHeader(header);
		mainSpacer.AddChild(_header);

		// The text wraps at the screen width minus eight spacing units.
		_text = new FLabelWrap("Font", text, Futile.screen.width - Defines.GUI_SPACING * 8.0f);
		_text.color = Defines.TEXT_COLOR;
		mainSpacer.AddChild(_text);

		FSpacer buttonsSpacer = new FSpacer(FSpacerType.Horizontal);
		buttonsSpacer.spacing = Defines.GUI_SPACING * 1.0f;
		buttonsSpacer.marginTop = Defines.GUI_SPACING * 1.0f;
		buttonsSpacer.marginBottom = Defines.GUI_SPACING * 1.0f;
		mainSpacer.AddChild(buttonsSpacer);

		// A button is created only for a non-null, non-empty label, so an empty no gives a
		// Yes-only dialog with no Escape shortcut. No is added before Yes in the row.
		if (no != null && no.Equals(string.Empty) == false)
		{
			_buttonNo = Effects.CreateBigButton("Button_Red", no);
			_buttonNo.data = "No";
			buttonsSpacer.AddChild(_buttonNo);
		}

		if (yes != null && yes.Equals(string.Empty) == false)
		{
			_buttonYes = Effects.CreateBigButton("Button_Green", yes);
			_buttonYes.data = "Yes";
			buttonsSpacer.AddChild(_buttonYes);
		}

		buttonsSpacer.UpdatePositions();
		mainSpacer.UpdatePositions();
		
		_dialog = new FSliceSprite("Dialog", mainSpacer.width, mainSpacer.height, 20, 20, 20, 20);
		AddChild(_dialog);

		_dialog.MoveToBack();

		FitToScreen(mainSpacer.height);
	}

	void HandleButtonRelease(FButton button)
	{
		Hide();

		_lastPressedButtonData = button.data;

		// Both handlers are removed on the first release, so a later button release cannot answer
		// the dialog again.
		if (_buttonYes != null)
		{
			_buttonYes.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonNo != null)
		{
			_buttonNo.SignalRelease -= HandleButtonRelease;
		}
	}

	public override void Opened()
	{
		if (_buttonYes != null)
		{
			_buttonYes.SignalRelease += HandleButtonRelease;
		}
		if (_buttonNo != null)
		{
			_buttonNo.SignalRelease += HandleButtonRelease;
		}

		base.Opened();
	}

	public override void HandleUpdate()
	{
		base.HandleUpdate();
		
		if (Input.GetKeyUp(KeyCode.Escape) == true && _buttonNo != null)
		{
			HandleButtonRelease(_buttonNo);
		}
	}


}
