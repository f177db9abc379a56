/*
 * Draws a full-screen two-colour gradient with a custom shader and five drifting cloud sprites
 * over it. Each cloud keeps a logical gameY apart from its drawn y, which is gameY plus the shared
 * offsetY, so the caller scrolls the layer by setting offsetY and calling Update each frame. Reset
 * scatters the clouds again and picks the gradient colours.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cloud : FSprite
{
	public Cloud() : base("Cloud") {}
	
	public int speedX;
	public float gameY;
}

public class Background : FContainer
{
	public static FShader backgroundShader = new FShader("Background", Shader.Find("JumpCar/Background"));
	
	private FBicolorSprite _background;

	/// <summary>
	/// Top and bottom arrays are read with the same index, so they must stay the same length; index
	/// 0 is the starting pair.
	/// </summary>
	private static uint[] _topColors    = new uint[] {0x16E6FF, 0xFFAF16, 0xAB68F6, 0x68F7AF};
	private static uint[] _bottomColors = new uint[] {0xBFF6FD, 0xE1D35F, 0xEABBEF, 0xF0E3A8};

	public float offsetY = 0;
	
	private List<Cloud> _clouds = new List<Cloud>();

	public Background() 
	{
		_background = new FBicolorSprite("Blank");
		_background.width = Futile.screen.width;
		_background.height = Futile.screen.height;
		_background.topColor = RXColor.GetColorFromHex(_topColors[0]);
		_background.bottomColor = RXColor.GetColorFromHex(_bottomColors[0]);
		_background.shader = backgroundShader;
		AddChild(_background);

		for (int i = 0; i < 5; i++)
		{
			Cloud cloud = new Cloud();
			cloud.scale = 1f;
			cloud.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
			// Clouds start one fifth of the screen apart from the bottom edge, e.g. a height of
			// 1000 gives gameY -500, -300, -100, 100, 300.
			cloud.gameY = -Futile.screen.halfHeight + i * (Futile.screen.height / 5f);
			cloud.y = cloud.gameY + offsetY;
			cloud.speedX = 1 + NMRandom.Int(3);
			cloud.alpha = 0.65f;
			_clouds.Add(cloud);
			AddChild(cloud);
		}
	}
	
	public void Reset()
	{
		offsetY = 0;
		int ind = 0;
		foreach(Cloud cloud in _clouds)
		{
			cloud.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
			cloud.gameY = -Futile.screen.halfHeight + ind * (Futile.screen.height / 5f);
			cloud.y = cloud.gameY + offsetY;
			cloud.speedX = 1 + NMRandom.Int(3);
			ind++;
		}

		// With no session record yet the first pair is kept; otherwise one index picks a matching
		// top and bottom pair.
		if(Stats.instance.scoreSessionRecord == 0)
		{
			_background.topColor = RXColor.GetColorFromHex(_topColors[0]);
			_background.bottomColor = RXColor.GetColorFromHex(_bottomColors[0]);
		}
		else
		{
			int colorIndex = NMRandom.Int(_topColors.Length);
			_background.topColor = RXColor.GetColorFromHex(_topColors[colorIndex]);
			_background.bottomColor = RXColor.GetColorFromHex(_bottomColors[colorIndex]);
		}
	}
	
	public void Update(float time)
	{
		foreach(Cloud cloud in _clouds)
		{
			// Speed is scaled by the time passed in.
			cloud.x = cloud.x + cloud.speedX * time;
			cloud.y = cloud.gameY + offsetY;
			// A cloud wholly past the right edge wraps to just off the left edge.
			if(cloud.x - cloud.width * 0.5f > Futile.screen.halfWidth)
				cloud.x = -Futile.screen.halfWidth - cloud.width * 0.5f;
			// A cloud wholly below the screen moves up by a screen height plus its own height, and
			// its drawn y follows on the next Update.
			if(cloud.y + cloud.height * 0.5f < -Futile.screen.halfHeight)
				cloud.gameY += Futile.screen.height + cloud.height;
		}
	}
}
