// Stand-in for Unity's rendering, audio and effects types: they keep state, nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is always 1920 by 1080 here, so WorldToScreenPoint and Sees ignore the real
        /// screen size that Unity uses.
        /// </summary>
        internal const float W = 1920, H = 1080;
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public float[] layerCullDistances = new float[32];

        public static Camera main => Object.ActiveComponents<Camera>().Find(c => c.en && c.CompareTag("MainCamera"));

        Vector3 Local(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - transform.position);
        float Focal => H / 2 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Local(position);
            return new Vector3(W / 2 + l.x / l.z * Focal, H / 2 + l.y / l.z * Focal, l.z);
        }

        internal bool Sees(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return s.z > nearClipPlane && s.z < farClipPlane && s.x >= 0 && s.x <= W && s.y >= 0 && s.y <= H;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get => mat ? mat : mat = new Material(); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class TextMesh : Component { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        [NonSerialized] bool playing;
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that has ended and does not loop,
        /// whereas Unity reports false once such a clip finishes.
        /// </summary>
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public float emissionRate = 10;
        public bool enableEmission = true;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        // Linear between keys, held flat outside them.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return keys[keys.Length - 1].value;
        }
    }
}
