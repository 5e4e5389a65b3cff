// Stand-in for the engine (Unity), which this machine lacks: its built-in components. What a player
// would see or hear prints one short line, in place of the renderer and the speakers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera over a 1280 x 720 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        private const float Aspect = 1280f / 720f;

        public static Camera main
        {
            get
            {
                Camera camera = FindObjectOfType<Camera>();
                return camera != null && camera.enabled ? camera : null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - 0.5f) * 2f * orthographicSize * Aspect, eye.y + (position.y - 0.5f) * 2f * orthographicSize, eye.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / (2f * orthographicSize * Aspect) + 0.5f, (position.y - eye.y) / (2f * orthographicSize) + 0.5f, position.z - eye.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName;
        public float scaleFactor = 1f;

        public Rect pixelRect { get { return new Rect(0f, 0f, 1280f, 720f); } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>Art is a blank placeholder with a name and a size.</summary>
    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;

        /// <summary>The sprite's size around the renderer's position.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, sprite != null ? sprite.bounds.size : Vector3.zero); }
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>
    /// Plays named states. A state that the host gave a length and an end event calls that method by
    /// name on the animator's object once it has played through at the animator's speed.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        private readonly Dictionary<string, KeyValuePair<float, string>> endEvents = new Dictionary<string, KeyValuePair<float, string>>();
        private string state;
        private float played;

        public void AddState(string stateName, float length, string endEvent)
        {
            endEvents[stateName] = new KeyValuePair<float, string>(length, endEvent);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            KeyValuePair<float, string> end;
            state = stateName;
            played = endEvents.TryGetValue(stateName, out end) ? normalizedTime * end.Key : 0f;
            Console.WriteLine("[anim] {0}: {1}", name, stateName);
        }

        private void Update()
        {
            KeyValuePair<float, string> end;
            if (state == null || speed <= 0f || !endEvents.TryGetValue(state, out end))
            {
                return;
            }
            played += Time.deltaTime * speed;
            if (played >= end.Key)
            {
                state = null;
                gameObject.SendMessage(end.Value);
            }
        }
    }

    public class ParticleSystem : Behaviour
    {
        public struct EmitParams
        {
            public Vector3 position;
            public bool applyShapeToPosition;
        }

        public void Emit(EmitParams emitParams, int count)
        {
            Console.WriteLine("[fx] {0} x{1} at {2}", name, count, emitParams.position);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear }

    /// <summary>Plays from Play until its clip's length has passed, unless it loops, or until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        private bool playing;
        private float startTime;

        public bool isPlaying
        {
            get { return playing && (loop || Time.time < startTime + clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Console.WriteLine("[sound] {0}{1}", clip.name, loop ? " (loop)" : string.Empty);
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
