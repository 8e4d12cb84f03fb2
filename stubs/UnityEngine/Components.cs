// Stand-in for the Unity engine's built-in components and assets (animation, particles, rendering,
// lights, cameras, canvases, audio): they keep the state their callers set and read back, and
// compute nothing a renderer, sound card or animation system would.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>The triggers set so far, in order, for the host to read.</summary>
        public readonly List<string> Triggers = new List<string>();

        public void SetTrigger(string name) { Triggers.Add(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Loop = true;
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Shader shader { get; set; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) && v is Color c ? c : new Color(0, 0, 0, 0); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    /// <summary>A renderer with no mesh: it only holds its material, one instance per renderer.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        Material instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material material
        {
            // The first read makes a new Standard-shader material; Unity instead clones the
            // renderer's shared material.
            get { return instance ?? (instance = new Material(Shader.Find("Standard"))); }
            set { instance = value; }
        }
    }

    public class Light : Behaviour
    {
        [SerializeField] float m_SpotAngle = 30f;
        [SerializeField] float m_Intensity = 1f;
        public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>The screen point on a plane z units ahead of the camera, one screen height spanning one unit.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = Screen.height;
            return transform.TransformPoint(new Vector3((position.x - Screen.width * 0.5f) / h, (position.y - h * 0.5f) / h, position.z));
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Component
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get; set; }
        public int length { get { return keys.Length; } }

        /// <summary>Interpolates linearly between the keys, holding the first and last values outside them.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Unity bends between keys along their tangents; this straight line matches it
                    // only for linear ones. Keys (0,0) and (2,10) at time 0.5 give 2.5.
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank placeholder clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Keeps every setting written to it; plays no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool ignoreListenerVolume { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No time passes for the clip, so isPlaying stays true until Stop or Pause; Unity clears
        /// it when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
