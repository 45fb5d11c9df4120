// Stands in for Unity's renderers, sprites, particles and Animator (UnityEngine), its UI
// (UnityEngine.UI) and TextMesh Pro (TMPro). Nothing is drawn: each keeps what the scripts set, for
// the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder named after what it shows.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { m_Name = name; }
    }

    public class Material
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
    }

    public class MeshRenderer : Renderer
    {
        public Material material = new Material();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    /// <summary>A clip tied to a bool, with events (time, function name) sent to its object.</summary>
    [Serializable]
    public class AnimatorClip
    {
        public string boolName;
        public float length;
        public float[] eventTimes;
        public string[] eventFunctions;
        internal float time;
    }

    /// <summary>While a clip's bool is true its time runs (times speed), looping, and each event it passes is sent.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public List<AnimatorClip> clips = new List<AnimatorClip>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal static void StepAll()
        {
            foreach (var animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator.enabled) animator.Step();
            }
        }

        void Step()
        {
            foreach (var clip in clips)
            {
                if (!GetBool(clip.boolName) || clip.length <= 0f)
                {
                    clip.time = 0f;
                    continue;
                }
                float from = clip.time, now = from + Time.deltaTime * speed;
                while (true)
                {
                    float to = Math.Min(now, clip.length);
                    for (int i = 0; i < clip.eventTimes.Length; i++)
                    {
                        if (clip.eventTimes[i] > from && clip.eventTimes[i] <= to && !destroyed) SendMessage(clip.eventFunctions[i]);
                    }
                    if (now < clip.length) break;
                    now -= clip.length;
                    from = 0f;
                }
                clip.time = now;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
    }
}
