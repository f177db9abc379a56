/*
 * Builds reusable visual pieces for the game on the Futile node types: styled header labels, big
 * labelled buttons, width-capping helpers that only ever shrink a node, and four preset setups for
 * a ParticleEmitter. Each InitEmitter method takes an emitter the caller already owns and returns
 * at once if it is null. Otherwise it writes a block of parameters centred on pos and derives
 * emissionRate from the particle count and timing. It then zeroes the run counters. The presets do
 * not all write the same fields, so any field a preset skips keeps whatever value an earlier
 * preset left on a reused emitter.
 */
using UnityEngine;

//------------------------------------------------
public class Effects
{
	public Effects()
	{
	}

	//------------------------------------------------
	public static FLabelShadow CreateHeader(string text)
	{
		// Header text is drawn at double scale with a shadow at 15% alpha, offset 2 units right
		// and 2 units down.
		return new FLabelShadow("Font", text) { scale = 2, anchorY = 0.3f, textColor = Defines.HEADER_TEXT_COLOR, shadowAlpha = 0.15f, shadowOffsetX = 2, shadowOffsetY = -2 };
	}

	//------------------------------------------------
	public static FButtonScale CreateBigButton(string element, string text)
	{
		FButtonScale button = new FButtonScale(element, 10);
		button.AddLabel("Font", text, Defines.BUTTON_TEXT_COLOR);
		// The label's anchor is adjusted only after AddLabel, which supplies the label.
		button.label.anchorY = 0.4f;
		
		return button;
	}

	//------------------------------------------------
	public static void ScaleToFitWidth(FLabel label, float maxWidth)
	{
		// Only shrinks and never enlarges: a 300-wide label with maxWidth 200 gets scale 200 / 300
		// ≈ 0.67, while a 150-wide label keeps its current scale.
		if (label.textRect.width > maxWidth)
		{
			label.scale = maxWidth / label.textRect.width;
		}
	}

	//------------------------------------------------
	public static void ScaleToFitWidth(FSprite sprite, float maxWidth)
	{
		// Same shrink-only rule as the label overload, measured on the sprite's width.
		if (sprite.width > maxWidth)
		{
			sprite.scale = maxWidth / sprite.width;
		}
	}

	//------------------------------------------------
	public static void ScaleToFitWidth(FSpacer spacer, float maxWidth)
	{
		// Same shrink-only rule again, for a spacer.
		if (spacer.width > maxWidth)
		{
			spacer.scale = maxWidth / spacer.width;
		}
	}

	//------------------------------------------------
	public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// A null emitter is ignored, so nothing below runs and no counters are reset.
		if (e == null)
		{
			return;
		}

		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;
		e.maxParticles = 20;
		// An angle of 360 with variance 360 spreads the particles over every direction from the
		// single spawn point.
		e.angle = 360;
		e.angleVariance = 360;
		e.gravity.x = 0;
		e.gravity.y = 0;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0;
		e.sourcePositionVariance.y = size * 0;
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		// Here size only sets the outward speed, because the position and speed variances multiply
		// it by zero; the out-quint easing makes the particles slow down sharply after the burst.
		e.speed = size;
		e.speedVariance = size * 0;
		e.startParticleSize = 0.4f;
		e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1;
		e.startColor.b = 1;
		e.startColor.g = 1;
		e.startColor.r = 1;
		e.startColorVariance.a = 0;
		e.startColorVariance.b = 0;
		e.startColorVariance.g = 0;
		e.startColorVariance.r = 0;
		// Particles fade from opaque white toward a transparent warm tint, with blue ending at
		// 0.5.
		e.finishColor.a = 0;
		e.finishColor.b = 0.5f;
		e.finishColor.g = 1;
		e.finishColor.r = 1;
		e.finishColorVariance.a = 0;
		e.finishColorVariance.b = 0;
		e.finishColorVariance.g = 0;
		e.finishColorVariance.r = 0;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		e.rotatePerSecond = 0;
		e.rotatePerSecondVariance = 0;
		e.rotationEnd = 90;
		e.rotationEndVariance = 90;
		e.rotationStart = 90;
		e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;
		e.radialAcceleration = -150;
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		// Worked through: 20 / 0.7 ≈ 28.6 and 20 / 0.01 = 2000, so the rate is 2000 per second.
		// Over the 0.01 s duration that comes to the full 20 particles.
		float rate1 = e.maxParticles / e.particleLifespan;
		float rate2 = e.maxParticles / e.duration;
		
		e.emissionRate = Mathf.Max(rate1, rate2);
		
		// Zeroing the timers and counts lets an emitter that has already played start this preset
		// from nothing.
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	//------------------------------------------------
	public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}

		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.75f;
		e.particleLifespanVariance = 0;
		e.duration = 0.01f;
		// Three particles stay at pos with no speed and a fixed size equal to size. They only
		// spin, at 5000 ± 2500 per second, because rotationType is PerSecond.
		e.maxParticles = 3;
		e.angle = 0;
		e.angleVariance = 0;
		e.gravity.x = 0;
		e.gravity.y = 0;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 0;
		e.sourcePositionVariance.y = 0;
		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0;
		e.speedVariance = 0;
		e.startParticleSize = size;
		e.startParticleSizeVariance = 0;
		e.finishParticleSize = size;
		e.finishParticleSizeVariance = 0;
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		e.startColor.a = 1;
		e.startColor.b = 1;
		e.startColor.g = 1;
		e.startColor.r = 1;
		e.startColorVariance.a = 0;
		e.startColorVariance.b = 0;
		e.startColorVariance.g = 0;
		e.startColorVariance.r = 0;
		e.finishColor.a = 0;
		e.finishColor.b = 0;
		e.finishColor.g = 1;
		e.finishColor.r = 1;
		e.finishColorVariance.a = 0;
		e.finishColorVariance.b = 0;
		e.finishColorVariance.g = 0;
		e.finishColorVariance.r = 0;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		e.rotatePerSecond = 5000;
		e.rotatePerSecondVariance = 2500;
		e.rotationEnd = 360;
		e.rotationEndVariance = 360;
		e.rotationStart = 360;
		e.rotationStartVariance = 360;
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		e.rotationType = RotationTypes.PerSecond;
		e.radialAccelVariance = 0;
		e.radialAcceleration = 0;
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		// 3 / 0.75 = 4 against 3 / 0.01 = 300, so the rate is 300 per second.
		float rate1 = e.maxParticles / e.particleLifespan;
		float rate2 = e.maxParticles / e.duration;
		
		e.emissionRate = Mathf.Max(rate1, rate2);
		
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	//------------------------------------------------
	public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}

		e.emitterType = ParticleTypes.Gravity;
		e.particleLifespan = 1.25f;
		e.particleLifespanVariance = 0.25f;
		e.duration = 0.05f;
		// High quality gives 75 particles; any other level gives 25.
		e.maxParticles = Settings.instance.qualityLevel == QualityLevel.High ? 75 : 25;
		e.angle = 90;
		// With angle 90 and variance 90 the launch directions span 0 to 180 degrees, and the
		// gravity of -500 on y then pulls the particles back down.
		e.angleVariance = 90;
		e.gravity.x = 0;
		e.gravity.y = -500;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// The horizontal spawn variance equals the screen width, while the vertical variance stays
		// zero.
		e.sourcePositionVariance.x = Futile.screen.width;
		e.sourcePositionVariance.y = 0;
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = 200;
		e.speedVariance = 100;
		e.startParticleSize = 2;
		e.startParticleSizeVariance = 0.1f;
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		// This preset is coloured in HSL mode, so unlike the others it writes no start or finish
		// RGBA. Hue progress starts at 0 ± 1 and moves at 0.5 ± 0.5, with saturation 0.8 and
		// lightness 0.7.
		e.colorTypes = ColorTypes.HSL;
		e.hslProgress = 0;
		e.hslProgressVariance = 1;
		e.hslSpeed = 0.5f;
		e.hslSpeedVariance = 0.5f;
		e.saturation = 0.8f;
		e.saturationVariance = 0;
		e.lumination = 0.7f;
		e.luminationVariance = 0;
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		e.rotatePerSecond = 0;
		e.rotatePerSecondVariance = 0;
		e.rotationEnd = 90;
		e.rotationEndVariance = 90;
		e.rotationStart = 90;
		e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;
		e.radialAcceleration = -150;
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		// 75 / 1.25 = 60 against 75 / 0.05 = 1500 at high quality, or 20 against 500 otherwise, so
		// the duration term wins in both cases.
		float rate1 = e.maxParticles / e.particleLifespan;
		float rate2 = e.maxParticles / e.duration;
		
		e.emissionRate = Mathf.Max(rate1, rate2);
		
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	//------------------------------------------------
	public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, Vector2 pos, float size, int maxNrOfParticles)
	{
		if (e == null)
		{
			return;
		}

		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.6f;
		e.particleLifespanVariance = 0.2f;
		e.duration = -1;
		// The caller chooses the particle cap, unlike the other presets.
		e.maxParticles = maxNrOfParticles;
		e.angle = 360;
		e.angleVariance = 360;
		e.gravity.x = 0;
		e.gravity.y = 0;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// Spawn points vary by 0.6 × size on each axis; a size of 100 gives a variance of 60.
		e.sourcePositionVariance.x = size * 0.6f;
		e.sourcePositionVariance.y = size * 0.6f;
		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0;
		e.speedVariance = 0;
		e.startParticleSize = 0.5f;
		e.startParticleSizeVariance = 0;
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1;
		e.startColor.b = 1;
		e.startColor.g = 1;
		e.startColor.r = 1;
		e.startColorVariance.a = 0;
		e.startColorVariance.b = 0;
		e.startColorVariance.g = 0;
		e.startColorVariance.r = 0;
		e.finishColor.a = 0;
		e.finishColor.b = 1;
		e.finishColor.g = 1;
		e.finishColor.r = 1;
		e.finishColorVariance.a = 0;
		e.finishColorVariance.b = 0;
		e.finishColorVariance.g = 0;
		e.finishColorVariance.r = 0;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		e.rotatePerSecond = 5000;
		e.rotatePerSecondVariance = 1000;
		e.rotationEnd = 90;
		e.rotationEndVariance = 90;
		e.rotationStart = 90;
		e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;
		e.radialAcceleration = -150;
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		// With duration -1, rate2 is negative, so Mathf.Max always picks rate1. For 12 particles
		// that is 12 / 0.6 = 20 per second.
		float rate1 = e.maxParticles / e.particleLifespan;
		float rate2 = e.maxParticles / e.duration;
		
		e.emissionRate = Mathf.Max(rate1, rate2);
		
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
}
