/*
 * Builds a vertical panel with two side-by-side columns, one for tap and one for hold. Each column
 * stacks a tutorial image, an icon and a localized shadowed label, and a half-transparent black
 * slice backdrop goes behind the panel. Each inner spacer lays itself out before it is added, so
 * its parent can size it.
 */
using UnityEngine;

public class Tutorial : FSpacer {
	public Tutorial() : base(FSpacerType.Vertical, false) {
		marginTop = Defines.GUI_SPACING * 2;
		marginBottom = Defines.GUI_SPACING * 2;
		marginLeft = Defines.GUI_SPACING * 2;
		marginRight = Defines.GUI_SPACING * 2;
		FSpacer columnsSpacer = new FSpacer(FSpacerType.Horizontal, false);
		columnsSpacer.spacing = Defines.GUI_SPACING * 2;
		FSpacer tapSpacer = new FSpacer(FSpacerType.Vertical, false);
		tapSpacer.spacing = Defines.GUI_SPACING;
		tapSpacer.marginTop = Defines.GUI_SPACING * 2;
		tapSpacer.marginBottom = Defines.GUI_SPACING * 2;
		tapSpacer.marginLeft = Defines.GUI_SPACING * 2;
		tapSpacer.marginRight = Defines.GUI_SPACING * 2;	
		FSprite tapTutorial = new FSprite("Tutorial_0");
		tapSpacer.AddChild(tapTutorial);
		FSprite tapSprite = new FSprite("Tap");
		tapSpacer.AddChild(tapSprite);
		FLabelShadow tapLabel = new FLabelShadow("Font", TextManager.GetInstance().GetText("TAP"));
		tapSpacer.AddChild(tapLabel);
		tapSpacer.UpdatePositions();
		columnsSpacer.AddChild(tapSpacer);
		FSpacer holdSpacer = new FSpacer(FSpacerType.Vertical, false);
		holdSpacer.spacing = Defines.GUI_SPACING;
		holdSpacer.marginTop = Defines.GUI_SPACING * 2;
		holdSpacer.marginBottom = Defines.GUI_SPACING * 2;
		holdSpacer.marginLeft = Defines.GUI_SPACING * 2;
		holdSpacer.marginRight = Defines.GUI_SPACING * 2;	
		FSprite holdTutorial = new FSprite("Tutorial_1");
		holdSpacer.AddChild(holdTutorial);
		FSprite holdSprite = new FSprite("Hold");
		holdSpacer.AddChild(holdSprite);
		FLabelShadow holdLabel = new FLabelShadow("Font", TextManager.GetInstance().GetText("HOLD"));
		holdSpacer.AddChild(holdLabel);
		holdSpacer.UpdatePositions();
		columnsSpacer.AddChild(holdSpacer);
		columnsSpacer.UpdatePositions();
		AddChild(columnsSpacer);
		// Layout must run before the backdrop is made, because the backdrop takes this spacer's
		// width and height.
		UpdatePositions();
		FSliceSprite sliceSprite = new FSliceSprite("Shadow", width, height, 10f, 10f, 10f, 10f);
		sliceSprite.color = Color.black;
		sliceSprite.alpha = 0.5f;
		AddStaticChild(sliceSprite);
		// Moving it to the back lets the half-transparent black box sit behind the columns instead
		// of covering them.
		sliceSprite.MoveToBack();
	}
}
