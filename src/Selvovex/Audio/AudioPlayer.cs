/*
 * Plays Cue assets through a growing pool of AudioSource children placed at world points. A
 * finished source is reused; a new child object is created only when every source is still
 * playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Selvovex.Audio
{
  public class AudioPlayer : MonoSingleton<AudioPlayer>
  {
    [SerializeField]
    private AudioListener listener;

    private List<AudioSource> sources;

    protected override void Awake()
    {
      base.Awake();

      sources = new List<AudioSource>();
    }

    public void Play(Cue cue)
    {
      // Plays at the listener's own position, so the distance is 0 and the MaxDistance check
      // always passes.
      PlayAtPoint(cue, listener.transform.position);
    }

    /// <summary>
    /// Returns without sound when the cue is null or the point is farther from the listener than
    /// cue.MaxDistance. Reused sources are fully reconfigured from the cue, so no setting carries
    /// over from an earlier sound.
    /// </summary>
    public void PlayAtPoint(Cue cue, Vector3 point)
    {
      if (cue == null)
      {
        return;
      }

      float distance = Vector3.Distance(listener.transform.position, point);
      if (distance > cue.MaxDistance)
      {
        return;
      }

      AudioSource source = sources.Find(s => !s.isPlaying);

      if (source == null)
      {
        // The name uses the pool size before the add, so the third source created is named
        // "AudioSource (2)".
        int count = MonoSingleton<AudioPlayer>.Instance.sources.Count;
        GameObject reference = new GameObject
        {
          name = string.Format("AudioSource ({0})", count.ToString("0"))
        };
        reference.transform.SetParent(MonoSingleton<AudioPlayer>.Instance.transform, false);

        source = reference.AddComponent<AudioSource>();

        sources.Add(source);
      }

      source.transform.position = point;

      // Random.Range with int arguments excludes the upper bound, so with 3 clips the index is 0,
      // 1 or 2.
      int index = cue.IsPickOneFromMultipleAudioClips ? Random.Range(0, cue.AudioClips.Count) : 0;
      source.clip = cue.AudioClips[index];
      source.outputAudioMixerGroup = cue.OutputAudioMixerGroup;
      source.loop = cue.Loop;
      source.volume = cue.Volume;
      source.pitch = cue.Pitch;
      source.rolloffMode = AudioRolloffMode.Linear;
      source.minDistance = cue.MinDistance;
      source.maxDistance = cue.MaxDistance;
      source.Play();
    }

    public void StopAll()
    {
      sources.ForEach(s => s.Stop());
    }
  }
}
