/*
 * Holds the settings that AudioPlayer copies onto an AudioSource: the clip choice, mixer group,
 * looping, volume, pitch and linear rolloff distances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Selvovex.Audio
{
  public class Cue : ScriptableObject
  {
    public bool IsPickOneFromMultipleAudioClips;
    public List<AudioClip> AudioClips;
    public AudioMixerGroup OutputAudioMixerGroup;
    public bool Loop;
    public float Volume;
    public float Pitch;
    public float MinDistance;
    public float MaxDistance;

    /// <summary>
    /// Sets the defaults: no clips yet, full volume, normal pitch, and audible from 1 to 50 units.
    /// </summary>
    public void Initialize()
    {
      IsPickOneFromMultipleAudioClips = false;
      AudioClips = new List<AudioClip>(10);
      OutputAudioMixerGroup = null;
      Loop = false;
      Volume = 1f;
      Pitch = 1f;
      MinDistance = 1f;
      MaxDistance = 50f;
    }
  }
}
