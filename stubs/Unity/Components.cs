// Unity エンジンの代役: カメラ・描画・音・アニメーション・物理の部品 (描画や音は出さず、値を持つだけ)
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main => (Camera)Engine.FindAll(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera");
        /// <summary>
        /// The screen position is ignored: the ray starts at the camera and points along its
        /// forward, unlike Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        /// <summary>
        /// Bounds come from the transform alone with zero depth, not from the sprite or mesh as in
        /// Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(1, 1, 0)));
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public void SetColor(string propertyName, Color value)
        {
            // Only _Color is stored; Unity sets any named colour property.
            if (propertyName == "_Color") color = value;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play()
        {
            isPlaying = true;
            Debug.Log("[BGM] play " + clip?.name + (loop ? " (loop)" : string.Empty));
        }
        public void Stop()
        {
            if (isPlaying) Debug.Log("[BGM] stop " + clip?.name);
            isPlaying = false;
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;
        public string state = string.Empty;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void Play(string stateName) => state = stateName;
        public void Stop() => speed = 0;
    }

    public sealed class Animation : Behaviour
    {
        public string playing = string.Empty;
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class Light : Behaviour { }

    public sealed class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}
