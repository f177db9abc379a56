using UnityEngine;

/// <summary>
/// Help panel with tap and hold columns side by side over a half-transparent dark background sized
/// to fit them.
/// </summary>
public class Tutorial : FSpacer {
	public Tutorial() : base(FSpacerType.Vertical, false) {
		marginTop = Defines.GUI_SPACING * 2;
		marginBottom = Defines.GUI_SPACING * 2;
		marginLeft = Defines.GUI_SPACING * 2;
		marginRight = Defines.GUI_SPACING * 2;
		FSpacer spacer0 = new FSpacer(FSpacerType.Horizontal, false);
		spacer0.spacing = Defines.GUI_SPACING * 2;
		FSpacer spacer1 = new FSpacer(FSpacerType.Vertical, false);
		spacer1.spacing = Defines.GUI_SPACING;
		spacer1.marginTop = Defines.GUI_SPACING * 2;
		spacer1.marginBottom = Defines.GUI_SPACING * 2;
		spacer1.marginLeft = Defines.GUI_SPACING * 2;
		spacer1.marginRight = Defines.GUI_SPACING * 2;	
		FSprite sprite0 = new FSprite("Tutorial_0");
		spacer1.AddChild(sprite0);
		FSprite sprite1 = new FSprite("Tap");
		spacer1.AddChild(sprite1);
		FLabelShadow labelShadow0 = new FLabelShadow("Font", TextManager.GetInstance().GetText("TAP"));
		spacer1.AddChild(labelShadow0);
		// Each column is laid out before it is added, so the row can space columns by their final
		// size.
		spacer1.UpdatePositions();
		spacer0.AddChild(spacer1);
		FSpacer spacer2 = new FSpacer(FSpacerType.Vertical, false);
		spacer2.spacing = Defines.GUI_SPACING;
		spacer2.marginTop = Defines.GUI_SPACING * 2;
		spacer2.marginBottom = Defines.GUI_SPACING * 2;
		spacer2.marginLeft = Defines.GUI_SPACING * 2;
		spacer2.marginRight = Defines.GUI_SPACING * 2;	
		FSprite sprite2 = new FSprite("Tutorial_1");
		spacer2.AddChild(sprite2);
		FSprite sprite3 = new FSprite("Hold");
		spacer2.AddChild(sprite3);
		FLabelShadow labelShadow1 = new FLabelShadow("Font", TextManager.GetInstance().GetText("HOLD"));
		spacer2.AddChild(labelShadow1);
		spacer2.UpdatePositions();
		spacer0.AddChild(spacer2);
		spacer0.UpdatePositions();
		AddChild(spacer0);
		// Lays out this panel first because the background below is sized from the resulting width
		// and height.
		UpdatePositions();
		FSliceSprite sliceSprite = new FSliceSprite("Shadow", width, height, 10f, 10, 10f, 10f);
		sliceSprite.color = Color.black;
		sliceSprite.alpha = 0.5f;
		AddStaticChild(sliceSprite);
		// Sends the background behind both columns so the gestures draw on top of it.
		sliceSprite.MoveToBack();
	}
}
