/*
 * Holds border drawing settings: thickness, color, a gradient flag and top and bottom quads. Clone
 * and the copy constructor both fill their fields through Copy.
 */
using UnityEngine;

public class FDrawingBorder {
	public Color color;
	public float thickness;
	public bool gradient;
	public FDrawingQuad topQuad;
	public FDrawingQuad bottomQuad;
	
	public FDrawingBorder(float thickness, Color color, bool gradient) {
		this.thickness = thickness;
		this.gradient = gradient;
		this.color = color;
		topQuad = bottomQuad = null;
	}
	
	public FDrawingBorder(FDrawingBorder model) {
		Copy(model);
	}
		
	public FDrawingBorder Clone() {
		return new FDrawingBorder(this);
	}
	
	public void Copy(FDrawingBorder model) {
		thickness = model.thickness;
		gradient = model.gradient;
		color = model.color;
		topQuad = model.topQuad;
		bottomQuad = model.bottomQuad;
	}
}
