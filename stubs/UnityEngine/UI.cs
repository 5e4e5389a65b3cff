// Stand-in for the engine (Unity), which this machine lacks: its events and its UI, with TextMesh Pro's
// text. A text that changes prints one short line, in place of the renderer.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;

        /// <summary>Each button has its own; a copy starts with no listeners.</summary>
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        private float alpha = 1f;
        private float fadeFrom = 1f;
        private float fadeTo = 1f;
        private float fadeTime;
        private float faded;

        /// <summary>Fades the drawn alpha to the target over the duration, on the frame loop.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeTime = duration;
            faded = 0f;
            if (duration <= 0f)
            {
                this.alpha = alpha;
            }
        }

        private void Update()
        {
            if (alpha != fadeTo)
            {
                faded += Time.deltaTime;
                alpha = faded >= fadeTime ? fadeTo : fadeFrom + (fadeTo - fadeFrom) * faded / fadeTime;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text;

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text != value)
                {
                    Console.WriteLine("[text] {0}: {1}", name, value == null ? string.Empty : value.Replace("\n", " "));
                }
                m_Text = value;
            }
        }
    }
}

namespace TMPro
{
    /// <summary>
    /// This stub derives from UI.Text, so GetComponent&lt;Text&gt;() finds it. In TextMesh Pro it
    /// derives from TMP_Text and is not a Text.
    /// </summary>
    public class TextMeshProUGUI : UnityEngine.UI.Text { }
}
