/*
 * Emits particles from one persistent clone for each source ParticleSystem, keyed by the source's
 * instance ID. The clone is created on first use and kept under this object. The particles
 * therefore do not depend on the object that asked for them, and later calls with the same source
 * reuse the same clone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Selvovex.Effects
{
  public class ParticlePlayground : MonoSingleton<ParticlePlayground>
  {
    private Dictionary<int, ParticleSystem> particleSystems;

    protected override void Awake()
    {
      base.Awake();

      particleSystems = new Dictionary<int, ParticleSystem>();
    }

    public void Emit(ParticleSystem source, ParticleSystem.EmitParams emitParams, int count)
    {
      // A null source is ignored.
      if (source == null)
      {
        return;
      }

      int id = source.GetInstanceID();

      ParticleSystem result;
      if (!particleSystems.TryGetValue(id, out result))
      {
        GameObject clone = Instantiate(source.gameObject);
        clone.transform.SetParent(MonoSingleton<ParticlePlayground>.Instance.transform, false);

        result = clone.GetComponent<ParticleSystem>();

        particleSystems.Add(id, result);
      }

      result.Emit(emitParams, count);
    }
  }
}
