// Stand-in for the Unity engine (not the real thing): assets, rendering state, camera, audio,
// particles and plain 2D physics. Nothing is drawn or heard; each keeps the state the scripts read.
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Pixels are not kept and Apply does nothing; in Unity they change the texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Sprite : Object
    {
        internal Vector3 size = Vector3.one;
        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        public Bounds bounds
        {
            get
            {
                SpriteRenderer sr = this as SpriteRenderer;
                Vector3 unit = sr != null && sr.sprite != null ? sr.sprite.size : Vector3.one, s = transform.lossyScale;
                // Rotation is ignored here; Unity's bounds enclose the rotated renderer.
                return new Bounds(transform.position, new Vector3(unit.x * s.x, unit.y * s.y, unit.z * s.z));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public int fontSize;
        public float characterSize = 1;
        public TextAlignment alignment;
        public TextAnchor anchor;
    }

    public class GUITexture : Behaviour
    {
        internal Rect pixelInset;
        public bool HitTest(Vector3 screenPosition) { return pixelInset.Contains(screenPosition); }
    }

    /// <summary>Orthographic: the view is 2*orthographicSize high, centred on the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // This ignores whether the camera is enabled; Unity returns only an enabled one.
            get { return Engine.ActiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        private float viewHeight { get { return orthographicSize * 2; } }
        private float viewWidth { get { return viewHeight * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / viewWidth + 0.5f, (p.y - c.y) / viewHeight + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3((v.x - 0.5f) * viewWidth + c.x, (v.y - 0.5f) * viewHeight + c.y, v.z + c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        }
    }

    public class ParticleSystem : Component
    {
        internal float duration = 1;
        internal bool loop, playOnAwake = true, playing;
        private float startedAt;

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        public bool isStopped { get { return !isPlaying; } }
    }

    /// <summary>Keeps what plays; the player prints music starts and one-shots.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        /// <summary>
        /// Stays true until Stop or Pause, and time never advances; in Unity playback moves time on
        /// and a clip that does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print("music: " + (clip == null ? "none" : clip.name) + " on " + name + " (volume " + volume + ")");
        }

        public void Stop() { isPlaying = false; time = 0; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { Engine.Print("sound: " + (oneShot == null ? "none" : oneShot.name)); }
    }

    /// <summary>Mass 1: a force changes the velocity by one frame's worth; the engine moves the body by it.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        internal bool sleeping;

        /// <summary>
        /// No gravity or drag acts here; Unity applies gravity by default.
        /// </summary>
        public void AddForce(Vector2 force) { velocity = velocity + force * Engine.FrameStep; }
        public void AddTorque(float torque) { angularVelocity += torque * Engine.FrameStep; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Has no shape: contacts come only from Engine.Contact, not from overlaps as in Unity.
        /// </summary>
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }
}
