using UnityEngine;

/// <summary>
/// A fixed number of emitter slots sharing a cap on live particles. Update runs every emitter and
/// frees the slot of each one that is done (its duration over and no particle left).
/// </summary>
public class ParticleSystems
{
    private int _maxParticles;
    private ParticleEmitter[] _emitters;

    public ParticleSystems(int maxParticles, int maxEmitters)
    {
        _maxParticles = maxParticles;
        _emitters = new ParticleEmitter[maxEmitters];
    }

    /// <summary>
    /// A new emitter whose particles are sprites of elementName in container, or null when every
    /// slot is taken. It emits nothing until its settings are filled in (emissionRate above 0).
    /// </summary>
    public ParticleEmitter AddParticleEmitter(string elementName, FContainer container)
    {
        for (int i = 0; i < _emitters.Length; i++)
        {
            if (_emitters[i] == null)
            {
                FAtlasElement element = Futile.atlasManager.GetElementWithName(elementName);
                _emitters[i] = new ParticleEmitter(element, container);

                return _emitters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Advances every emitter by time; particles are drawn at their positions + (x, y).
    /// </summary>
    public void Update(float time, float x, float y)
    {
        int alive = particleCount;

        for (int i = 0; i < _emitters.Length; i++)
        {
            ParticleEmitter emitter = _emitters[i];

            if (emitter == null)
            {
                continue;
            }

            int before = emitter.particleCount;
            int after = emitter.Update(time, x, y, Mathf.Max(0, _maxParticles - alive));
            alive += after - before;

            if (emitter.isFinished)
            {
                emitter.Clear();
                _emitters[i] = null;
            }
        }
    }

    /// <summary>
    /// Particles alive in every emitter.
    /// </summary>
    public int particleCount
    {
        get
        {
            int count = 0;

            foreach (ParticleEmitter emitter in _emitters)
            {
                if (emitter != null)
                {
                    count += emitter.particleCount;
                }
            }

            return count;
        }
    }
}
