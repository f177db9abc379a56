/*
 * Builds a fixed credits dialog. A vertical spacer holds a localized header and lines made of a
 * job label with optional name and link labels. The spacer sits over a slice-sprite background and
 * is scaled down by FitToScreen when taller than the screen. A close button and a faint version
 * label are placed by hand in the corners. The close button, or Escape checked after each base
 * animation step, hides the dialog with GrowShrinkAlpha and records the button's data.
 */
using UnityEngine;

public class DialogCredits : Dialog
{
	private FSliceSprite _dialog;
	private FButtonScale _buttonClose;

	public DialogCredits() : base("DialogCredits")
	{
		FSpacer spacer;

		_darkenBackground = true;
		// Dimming keeps the base default of consuming clicks.
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING;
		spacer.marginTop = Defines.GUI_SPACING * 4;
		spacer.marginBottom = Defines.GUI_SPACING * 4;
		spacer.marginLeft = Defines.GUI_SPACING * 4;
		spacer.marginRight = Defines.GUI_SPACING * 4;
		AddChild (spacer);

		//-- Wordings
		FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("CREDITS"));
		spacer.AddChild(header);
		
		AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_DEVELOPED_BY"), "No Monkeys", null);
		AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_PUBLISHED_BY"), "Telbetor", null);
		AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_MADE_IN_UNITY"), TextManager.GetInstance().GetText("CREDITS_WITH_FUTILE"), null);

		AddLineToSpacer(spacer, "(c) No Monkeys 2014", null, null);
		
		// A single-space line adds empty room at the bottom of the list.
		AddLineToSpacer(spacer, " ", null, null);
		spacer.UpdatePositions();
		
		//-- Dialog's background
		_dialog = new FSliceSprite("Dialog", spacer.width, spacer.height, 20, 20, 20, 20);
		AddChild(_dialog);
		_dialog.MoveToBack();
		// Runs before Show, so the reduced scale becomes the base scale.
		FitToScreen(spacer.height);

		//CLOSE button
		_buttonClose = new FButtonScale("Button_Close", 10);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3);
		_buttonClose.data = "Close";
		_buttonClose.x = _dialog.width  * 0.5f - _buttonClose.sprite.width * 0.75f;
		// Top-right corner, inset by three quarters of the button's size.
		_buttonClose.y = _dialog.height  * 0.5f - _buttonClose.sprite.height * 0.75f;
		
		spacer.AddStaticChild(_buttonClose);

		float headerWidth = _dialog.width - (_buttonClose.sprite.width * 2) - (_buttonClose.sprite.width * 0.75f);
		headerWidth /= 2.0f;
		// Same header squeeze as the achievements dialog: only beyond half the width left beside
		// the button.
		if (header.width > headerWidth) {
			header.scaleX = (headerWidth / header.width) * 2.0f;
		}

		TrackedBundleVersionInfo currentV = (new TrackedBundleVersion()).current;

		FLabel versionLabel = new FLabel("Font", currentV.version);
		// Bottom-right, two spacings in from both edges.
		versionLabel.x = _dialog.width * 0.5f - versionLabel.textRect.width * 0.5f - Defines.GUI_SPACING * 2;
		versionLabel.y = -_dialog.height * 0.5f + versionLabel.textRect.height * 0.5f + Defines.GUI_SPACING * 2;
		versionLabel.color = Defines.URL_TEXT_COLOR;
		versionLabel.alpha = 0.25f;
		spacer.AddStaticChild(versionLabel);

	}

	/// <summary>
	/// Each line is its own vertical spacer, laid out after it joins the outer spacer; a null name
	/// or url leaves that label out.
	/// </summary>
	private void AddLineToSpacer(FSpacer spacer, string job, string name, string url) {
		FSpacer lineSpacer = new FSpacer(FSpacerType.Vertical, false);
		
		FLabel jobLabel = new FLabel("Font", job);
		jobLabel.color = Defines.HEADER_TEXT_COLOR;
		lineSpacer.AddChild(jobLabel);
		
		if (name != null) {
			FLabel nameLabel = new FLabel("Font", name);
			nameLabel.color = Defines.TEXT_COLOR;
			lineSpacer.AddChild(nameLabel);
		}

		if (url != null) {
			FLabel urlLabel = new FLabel("Font", url);
			urlLabel.color = Defines.URL_TEXT_COLOR;
			lineSpacer.AddChild(urlLabel);
		}
		
		spacer.AddChild(lineSpacer);
		lineSpacer.UpdatePositions();
	}

	//events
	public override void HandleAddedToStage()
	{
		_buttonClose.SignalRelease += HandleButtonRelease;
		
		base.HandleAddedToStage ();
	}
	
	public override void HandleRemovedFromStage()
	{
		// Removing an already removed handler is a no-op for C# events, so this is fine after
		// HandleButtonRelease unsubscribed.
		_buttonClose.SignalRelease -= HandleButtonRelease;
		
		base.HandleRemovedFromStage ();
	}

	//buttons
	private void HandleButtonRelease(FButton button)
	{
		if(button == _buttonClose)
		{
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;

			// Unsubscribes at once so later presses do not call Hide again.
			if (_buttonClose != null) {
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}

		} 
	}
	
	public override void HandleUpdate ()
	{
		// Base animation step first, then Escape acts like the close button.
		base.HandleUpdate();
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			HandleButtonRelease(_buttonClose);
		}
	}

}
