// Stand-in for the Unity engine's audio, animation and rendering (not a renderer or mixer): sounds
// and triggers go to the event log, animation events are timed calls by name, materials keep colours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip");
                return;
            }
            // Only the clip's name goes to the log, and volumeScale, pitch and volume are ignored,
            // unlike Unity, which plays the clip at those settings.
            Engine.Write("sound " + clip.name);
        }
    }

    /// <summary>Host side: after delay scaled seconds, the parameter's change calls method by name.</summary>
    [Serializable]
    public class AnimationEventHook
    {
        public string parameter;
        public bool value = true;
        public float delay;
        public string method;
    }

    public class Animator : Behaviour
    {
        public bool keepAnimatorStateOnDisable;
        public List<AnimationEventHook> events = new List<AnimationEventHook>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void AddEvent(string parameter, float delay, string method, bool value = true) =>
            events.Add(new AnimationEventHook { parameter = parameter, delay = delay, method = method, value = value });

        /// <summary>
        /// A parameter that was never set reads as false with no warning, unlike Unity, which warns
        /// that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value)
            {
                _bools[name] = value;
                Fire(name, value);
            }
        }

        public void SetTrigger(string name)
        {
            if (isActiveAndEnabled)
            {
                Engine.Write($"trigger {name} on {gameObject.name}");
                Fire(name, true);
            }
        }

        void Fire(string parameter, bool value)
        {
            foreach (var e in events.FindAll(e => e.parameter == parameter && e.value == value))
            {
                Engine.Schedule(e.delay, () =>
                {
                    if (this && isActiveAndEnabled)
                    {
                        gameObject.SendMessage(e.method);
                    }
                });
            }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(string name) => this.name = name;

        public Material(Material source) : this(source.name + " (Instance)")
        {
            foreach (var pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
        }

        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : default;
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public Material sharedMaterial;
        Material _material;

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material => _material ??= new Material(sharedMaterial ?? new Material("Default"));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
    }

    public class ParticleSystem : Component
    {
        public void Play() => Engine.Write("particles " + gameObject.name);
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// The camera is treated as an unrotated orthographic one, whereas Unity also applies the
        /// camera's rotation and, for a perspective camera, its field of view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }

        /// <summary>Host side: the pixel over a world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2 * orthographicSize);
            Vector3 c = transform.position;
            // The z of the result is always 0 here, whereas Unity gives the point's depth from the
            // camera in world units.
            return new Vector3(Screen.width / 2f + (position.x - c.x) * pixelsPerUnit, Screen.height / 2f + (position.y - c.y) * pixelsPerUnit, 0);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call that a scene or prefab stores: copied with its object on Instantiate.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>Host side: wires a method by name, as a scene would.</summary>
        public void AddListener(Object target, string method) => calls.Add(new PersistentCall { target = target, method = method });

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                // Targets that are not components are skipped, unlike Unity, which also calls
                // persistent methods on other objects such as assets.
                if (call.target is Component c && c)
                {
                    Engine.Call(c, call.method);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float _value;

        public float value
        {
            get => _value;
            // The value is clamped as in Unity, but no value-changed event is raised.
            set => _value = Math.Clamp(value, minValue, Math.Max(minValue, maxValue));
        }
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class RawImage : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>Host side: an on-screen button that the example presses by name.</summary>
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Render pipeline namespace; the scripts only import it.</summary>
    internal static class RenderingNamespace
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>Social platform namespace; the scripts only import it.</summary>
    internal static class SocialNamespace
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Serialization namespace; the scripts only import it.</summary>
    internal static class SerializationNamespace
    {
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace Cinemachine
{
    using System.Linq;
    using UnityEngine;

    public class CinemachineComponentBase
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    /// <summary>Holds what it follows and its noise settings; nothing is rendered.</summary>
    public class CinemachineVirtualCamera : Behaviour
    {
        public Transform m_Follow;
        readonly List<CinemachineComponentBase> _stages = new List<CinemachineComponentBase>();

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            var stage = _stages.OfType<T>().FirstOrDefault();
            // A missing stage is created and added, unlike Cinemachine, which returns null when
            // the camera has no such stage.
            if (stage == null)
            {
                stage = new T();
                _stages.Add(stage);
            }
            return stage;
        }
    }
}

namespace Unity.Mathematics
{
    public struct quaternion
    {
        UnityEngine.Quaternion _value;

        public static quaternion identity => new quaternion { _value = UnityEngine.Quaternion.identity };

        public static implicit operator UnityEngine.Quaternion(quaternion q) => q._value;
    }
}

/// <summary>Stand-in for the scanline camera effect: a renderer effect, so a plain Behaviour.</summary>
public class ScanlinesEffect : UnityEngine.Behaviour
{
}
