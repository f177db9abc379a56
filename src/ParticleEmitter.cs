using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One emitter of a ParticleSystems: its settings (filled in by Effects) and its live particles,
/// each drawn as a sprite of the emitter's element in the emitter's container. Variances spread a
/// value evenly either way (value +- variance); angles and rotations are in degrees.
/// </summary>
public class ParticleEmitter
{
    // Linear moves each particle out along its angle, eased; Gravity integrates velocity and
    // accelerations.
    public ParticleTypes emitterType;
    public EmitterSpawnTypes spawnType;

    public float particleLifespan;
    public float particleLifespanVariance;
    /// <summary>
    /// Seconds of emission; -1 emits for ever.
    /// </summary>
    public float duration;
    /// <summary>
    /// The most particles alive at once.
    /// </summary>
    public int maxParticles;
    public float emissionRate;    // Particles per second.
    public float emitCounter;     // Particles owed: grows by emissionRate x time.
    public float elapsedTime;
    public int particleCount;     // Particles alive.

    public float angle;
    public float angleVariance;
    public Vector2 gravity;
    public Vector2 sourcePosition;
    public Vector2 sourcePositionVariance;
    public float speed;
    public float speedVariance;
    public EaseMethod moveEaseMethod = EaseMethods.easeMethodLinear;

    public float radialAcceleration;
    public float radialAccelVariance;
    public float tangentialAcceleration;
    public float tangentialAccelVariance;

    // Radial (orbit) mode settings: kept for the emitter set-ups, which leave them at 0.
    public float maxRadius;
    public float maxRadiusVariance;
    public float minRadius;

    public float startParticleSize;         // Sprite scale at birth.
    public float startParticleSizeVariance;
    public float finishParticleSize;        // Sprite scale at death.
    public float finishParticleSizeVariance;
    public EaseMethod particleSizeEaseMethod = EaseMethods.easeMethodLinear;

    public ColorTypes colorTypes;
    public Color startColor;
    public Color startColorVariance;
    public Color finishColor;
    public Color finishColorVariance;
    public EaseMethod colorEaseMethod = EaseMethods.easeMethodLinear;
    /// <summary>
    /// Particles fade in over the first tenth of their life.
    /// </summary>
    public bool fadeParticlesIn;

    // HSL colours: the hue starts at hslProgress (0..1 around the wheel) and turns hslSpeed
    // rounds per second; the alpha falls from 1 to 0 along colorEaseMethod.
    public float hslProgress;
    public float hslProgressVariance;
    public float hslSpeed;
    public float hslSpeedVariance;
    public float saturation;
    public float saturationVariance;
    public float lumination;
    public float luminationVariance;

    public RotationTypes rotationType;
    public float rotationStart;
    public float rotationStartVariance;
    public float rotationEnd;
    public float rotationEndVariance;
    public EaseMethod rotationEaseMethod = EaseMethods.easeMethodLinear;
    public float rotatePerSecond;
    public float rotatePerSecondVariance;

    public FShader shader;

    private class Particle
    {
        public FSprite sprite;
        public float age, life;
        public Vector2 start, position, velocity, direction;
        public float speed, radialAccel, tangentialAccel;
        public float sizeStart, sizeEnd;
        public Color colorStart, colorEnd;
        public float hue, hueSpeed, saturation, lumination;
        public float rotationStart, rotationEnd, rotationSpeed;
    }

    private FAtlasElement _element;
    private FContainer _container;
    private List<Particle> _particles = new List<Particle>();
    private Stack<Particle> _spares = new Stack<Particle>();

    public ParticleEmitter(FAtlasElement element, FContainer container)
    {
        _element = element;
        _container = container;
    }

    /// <summary>
    /// Still emitting: for ever at duration -1, else until elapsedTime reaches duration.
    /// </summary>
    public bool isEmitting
    {
        get { return duration == -1 || elapsedTime < duration; }
    }

    public bool isFinished
    {
        get { return !isEmitting && _particles.Count == 0; }
    }

    /// <summary>
    /// Emits what is owed (at most room more particles), then ages and moves every particle and
    /// places its sprite at its position + (x, y). Returns how many particles are alive.
    /// </summary>
    public int Update(float time, float x, float y, int room)
    {
        if (isEmitting && emissionRate > 0)
        {
            if (_particles.Count < maxParticles)
            {
                emitCounter += emissionRate * time;
            }

            while (emitCounter >= 1.0f && _particles.Count < maxParticles && room > 0)
            {
                Emit();
                emitCounter -= 1.0f;
                room--;
            }
        }

        elapsedTime += time;

        for (int i = _particles.Count - 1; i >= 0; i--)
        {
            Particle p = _particles[i];
            p.age += time;

            if (p.age >= p.life)
            {
                p.sprite.RemoveFromContainer();
                _particles.RemoveAt(i);
                _spares.Push(p);
                continue;
            }

            Move(p, time);
            Draw(p, x, y);
        }

        particleCount = _particles.Count;

        return particleCount;
    }

    /// <summary>
    /// Removes every particle's sprite at once.
    /// </summary>
    public void Clear()
    {
        foreach (Particle p in _particles)
        {
            p.sprite.RemoveFromContainer();
        }

        _particles.Clear();
        particleCount = 0;
    }

    private static float Spread(float value, float variance)
    {
        return value + variance * NMRandom.Range(-1.0f, 1.0f);
    }

    private Color SpreadColor(Color c, Color variance)
    {
        return new Color(Mathf.Clamp01(Spread(c.r, variance.r)), Mathf.Clamp01(Spread(c.g, variance.g)),
                         Mathf.Clamp01(Spread(c.b, variance.b)), Mathf.Clamp01(Spread(c.a, variance.a)));
    }

    private void Emit()
    {
        Particle p = _spares.Count > 0 ? _spares.Pop() : new Particle();

        if (p.sprite == null)
        {
            p.sprite = new FSprite(_element);
        }

        p.age = 0.0f;
        p.life = Mathf.Max(0.01f, Spread(particleLifespan, particleLifespanVariance));

        // Point spawning: around the source, within the position variance on each axis.
        p.start = new Vector2(Spread(sourcePosition.x, sourcePositionVariance.x),
                              Spread(sourcePosition.y, sourcePositionVariance.y));
        p.position = p.start;

        float radians = Spread(angle, angleVariance) * Mathf.Deg2Rad;
        p.direction = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
        p.speed = Spread(speed, speedVariance);
        p.velocity = p.direction * p.speed;
        p.radialAccel = Spread(radialAcceleration, radialAccelVariance);
        p.tangentialAccel = Spread(tangentialAcceleration, tangentialAccelVariance);

        p.sizeStart = Mathf.Max(0.0f, Spread(startParticleSize, startParticleSizeVariance));
        p.sizeEnd = Mathf.Max(0.0f, Spread(finishParticleSize, finishParticleSizeVariance));

        p.colorStart = SpreadColor(startColor, startColorVariance);
        p.colorEnd = SpreadColor(finishColor, finishColorVariance);
        p.hue = Mathf.Repeat(Spread(hslProgress, hslProgressVariance), 1.0f);
        p.hueSpeed = Spread(hslSpeed, hslSpeedVariance);
        p.saturation = Mathf.Clamp01(Spread(saturation, saturationVariance));
        p.lumination = Mathf.Clamp01(Spread(lumination, luminationVariance));

        p.rotationStart = Spread(rotationStart, rotationStartVariance);
        p.rotationEnd = Spread(rotationEnd, rotationEndVariance);
        p.rotationSpeed = Spread(rotatePerSecond, rotatePerSecondVariance);

        if (shader != null)
        {
            p.sprite.shader = shader;
        }

        _container.AddChild(p.sprite);
        _particles.Add(p);
    }

    private void Move(Particle p, float time)
    {
        if (emitterType == ParticleTypes.Linear)
        {
            // Out along the direction: speed x life in all, spread over the life by the ease. The
            // radial acceleration lengthens or shortens the way out (never past the source), the
            // tangential one bends it sideways, gravity pulls it.
            float t = p.age;
            float along = p.speed * p.life * moveEaseMethod(p.age / p.life) + 0.5f * p.radialAccel * t * t;
            float across = 0.5f * p.tangentialAccel * t * t;
            along = Mathf.Max(0.0f, along);

            p.position = p.start + p.direction * along + new Vector2(-p.direction.y, p.direction.x) * across
                         + gravity * (0.5f * t * t);
        }
        else
        {
            Vector2 radial = p.position - sourcePosition;
            float distance = radial.magnitude;
            radial = distance > 0.0001f ? radial / distance : Vector2.zero;
            Vector2 tangential = new Vector2(-radial.y, radial.x);

            p.velocity = p.velocity + (gravity + radial * p.radialAccel + tangential * p.tangentialAccel) * time;
            p.position = p.position + p.velocity * time;
        }
    }

    private void Draw(Particle p, float x, float y)
    {
        float progress = p.age / p.life;
        FSprite sprite = p.sprite;

        sprite.x = p.position.x + x;
        sprite.y = p.position.y + y;
        sprite.scale = Mathf.Max(0.0f, NMMath.Lerp(p.sizeStart, p.sizeEnd, particleSizeEaseMethod(progress)));

        if (rotationType == RotationTypes.PerSecond)
        {
            sprite.rotation = p.rotationStart + p.rotationSpeed * p.age;
        }
        else
        {
            sprite.rotation = NMMath.Lerp(p.rotationStart, p.rotationEnd, rotationEaseMethod(progress));
        }

        Color c;
        float colorProgress = colorEaseMethod(progress);

        if (colorTypes == ColorTypes.HSL)
        {
            c = RXColor.ColorFromHSL(Mathf.Repeat(p.hue + p.hueSpeed * p.age, 1.0f), p.saturation, p.lumination);
            c.a = 1.0f - colorProgress;
        }
        else
        {
            c = new Color(NMMath.Lerp(p.colorStart.r, p.colorEnd.r, colorProgress),
                          NMMath.Lerp(p.colorStart.g, p.colorEnd.g, colorProgress),
                          NMMath.Lerp(p.colorStart.b, p.colorEnd.b, colorProgress),
                          NMMath.Lerp(p.colorStart.a, p.colorEnd.a, colorProgress));
        }

        if (fadeParticlesIn)
        {
            c.a *= Mathf.Clamp01(progress * 10.0f);
        }

        sprite.color = new Color(c.r, c.g, c.b, 1.0f);
        sprite.alpha = Mathf.Clamp01(c.a);
    }
}
