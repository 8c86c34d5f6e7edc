/*
 * Plays particle effects by resource name at a world position. Each prefab is instantiated once
 * and that instance is reused for later calls, through a lazily created single instance. The
 * instances persist across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager
{
    Dictionary<string, ParticleSystem> Effects = new Dictionary<string, ParticleSystem>();
    static EffectManager instance;

    EffectManager()
    {

    }

    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectManager();
            }
            return instance;
        }
    }

    public void PlayEffect(string name, Vector3 position)
    {
        ParticleSystem effect;

        // A cached name reuses the same object, so a second call moves that one effect to the new
        // position instead of spawning another.
        if (Effects.ContainsKey(name))
        {
            effect = Effects[name];
        }
        else
        {
            effect = LoadEffect(name);
        }

        if (effect)
        {
            effect.transform.position = position;
            effect.Play();
        }
    }

    ParticleSystem LoadEffect(string name) {
        Object particle = Resources.Load(name, typeof(ParticleSystem));

        // Names with no matching resource are not cached, so every call for them loads again and
        // plays nothing.
        if (particle)
        {
            var instance = (ParticleSystem)GameObject.Instantiate(particle);
            Effects.Add(name, instance);
            GameObject.DontDestroyOnLoad(instance);
            return instance;
        }

        return null;
    }
}
