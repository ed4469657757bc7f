/*
 * Stand-in of the Unity engine and its UI, TextMeshPro and scene packages (not Unity's code):
 * assets, renderers, physics and animation parts hold the values the scripts set; UI parts hold
 * texts, sprites, values and click events; SceneManager loads the scenes the host registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        readonly int w, h;
        readonly Color[] pixels;

        Texture2D() : this(0, 0) { }

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        public void SetPixel(int x, int y, Color color) { pixels[y * w + x] = color; }

        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Texture mainTexture { get; set; }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }

    public class Renderer : Component
    {
        Material materialValue;

        public bool enabled { get; set; } = true;

        public Material material
        {
            // The first read makes an empty Material named after the object, where Unity's
            // material getter returns a copy of the shared material.
            get { return materialValue ?? (materialValue = new Material { name = gameObject.name + " (Instance)" }); }
            set { materialValue = value; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
    }

    public sealed class Rigidbody : Component
    {
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Stop and Clear do nothing here; in Unity, Stop halts emission and Clear removes the
        /// particles already alive.
        /// </summary>
        public void Stop() { }

        public void Clear() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                try { call(arg0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
    }

    /// <summary>The value stays between 0 and maxValue, as Unity's slider keeps it.</summary>
    public class Slider : MonoBehaviour
    {
        float valueField;
        float maxValueField = 1f;

        public float value
        {
            get { return valueField; }
            // The lower bound is always 0 because this stub has no minValue, which Unity's Slider
            // has and clamps to instead.
            set { valueField = Math.Clamp(value, 0f, Math.Max(0f, maxValueField)); }
        }

        public float maxValue
        {
            get { return maxValueField; }
            set { maxValueField = value; this.value = valueField; }
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color faceColor = UnityEngine.Color.white;
        public UnityEngine.Color outlineColor = UnityEngine.Color.black;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads on the next frame: every root not kept by DontDestroyOnLoad is destroyed and the scene is built.</summary>
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }

        /// <summary>Loads on the first frame at which allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.LoadSceneAsync(sceneName); }
    }
}
