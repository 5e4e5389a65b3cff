/*
 * Finds Cue assets by name in a serialized dictionary.
 */
using UnityEngine;

namespace Selvovex.Audio
{
  [System.Serializable]
  public class StringCueDictionary : SerializableDictionary<string, Cue> { }

  public class SoundLibrary : MonoSingleton<SoundLibrary>
  {
    [SerializeField]
    private StringCueDictionary cues;

    /// <summary>
    /// Returns null for an unknown name, which AudioPlayer treats as a request to play nothing.
    /// </summary>
    public Cue GetCue(string name)
    {
      Cue result = null;
      if (cues.TryGetValue(name, out result))
      {
        return result;
      }

      return null;
    }
  }
}
