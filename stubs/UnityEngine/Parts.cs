// Stand-in for the Unity engine, not Unity itself: animator parameters, renderers, audio, inspector
// attributes, events, pointer handlers and UI widgets. Nothing is drawn or heard: a one-shot sound is
// printed instead.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Holds the bool parameters only; there are no animation clips.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public IReadOnlyDictionary<string, bool> boolParameters => bools;

        public void SetBool(string name, bool value)
        {
            // A name that was never set is simply added; Unity's Animator only warns about a
            // parameter its controller lacks.
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f);
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];

        public Color startColor { get; set; }

        public Color endColor { get; set; }

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public bool useWorldSpace { get; set; }

        public void SetPositions(Vector3[] positions)
        {
            this.positions = (Vector3[])positions.Clone();
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speaker: each one-shot prints the clip's name and the pitch.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            // A null clip throws here; Unity's PlayOneShot logs a warning instead.
            Console.WriteLine(FormattableString.Invariant($"[sound] {clip.name} at pitch {pitch:0.00}"));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// A click reaches the listeners only while the button is shown and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }
}
