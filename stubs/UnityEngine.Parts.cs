// Stand-in for the Unity engine (not rebuilt here): the camera, 2D physics with circles, and parts
// that only keep state (rendering, audio and animation are not rebuilt), the UI, event system and
// event types, and the phone's Java bridge, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return EngineHost.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Unlike Unity, the camera's rotation and the orthographic flag are ignored, and point.z
        /// is simply added to the camera's z. For example, the centre of a 720 x 1280 screen maps
        /// to the camera's own x and y.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (point.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (point.y / Screen.height * 2 - 1) * orthographicSize, c.z + point.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class LayerMask
    {
        static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Hero", "Enemy" };
        /// <summary>
        /// A fixed table stands in for the project's layer settings, so "Hero" gives 8 and "Enemy"
        /// gives 9.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics2D
    {
        static HashSet<int> ignored = new HashSet<int>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add(1 << layer1 | 1 << layer2);
            else ignored.Remove(1 << layer1 | 1 << layer2);
        }

        static IEnumerable<CircleCollider2D> Colliders(int layerMask)
        {
            foreach (GameObject g in EngineHost.Live())
            {
                if ((layerMask & (1 << g.layer)) == 0) continue;
                Rigidbody2D body = null;
                for (Transform t = g.transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody2D>();
                if (body != null && !body.simulated) continue;
                foreach (CircleCollider2D c in g.components.OfType<CircleCollider2D>())
                    if (c.enabled) yield return c;
            }
        }

        static Vector2 Center(CircleCollider2D c) { return c.transform.TransformPoint(c.offset); }

        /// <summary>
        /// Only CircleCollider2D is seen. distance is where the collider's centre lies along the
        /// cast, clamped to 0..distance, not where the circle first touches as in Unity. The
        /// default mask -1 includes Ignore Raycast, which Unity's default leaves out.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask = -1)
        {
            Vector3 dir = Vector3.Normalize(direction);
            var hits = new List<RaycastHit2D>();
            foreach (CircleCollider2D c in Colliders(layerMask))
            {
                Vector3 toCenter = (Vector3)Center(c) - (Vector3)origin;
                float along = Mathf.Clamp(Vector3.Dot(toCenter, dir), 0, distance);
                if ((toCenter - dir * along).magnitude <= radius + c.radius)
                    hits.Add(new RaycastHit2D { collider = c, distance = along });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).FirstOrDefault(c => (Center(c) - point).magnitude <= radius + c.radius);
        }

        // Each frame, between layers that collide: OnTriggerEnter2D when a trigger starts to overlap another collider, then
        // OnTriggerStay2D while it goes on, sent to both objects.
        internal static void Triggers(HashSet<Tuple<Collider2D, Collider2D>> touching)
        {
            CircleCollider2D[] all = Colliders(-1).ToArray();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Length; i++)
                for (int j = 0; j < all.Length; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (a.isTrigger && (!b.isTrigger || i < j) && a.gameObject != b.gameObject
                        && !ignored.Contains(1 << a.gameObject.layer | 1 << b.gameObject.layer)
                        && (Center(a) - Center(b)).magnitude <= a.radius + b.radius)
                        now.Add(Tuple.Create((Collider2D)a, (Collider2D)b));
                }
            foreach (var pair in now)
            {
                string method = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                EngineHost.SendTrigger(pair.Item1, method, pair.Item2);
                EngineHost.SendTrigger(pair.Item2, method, pair.Item1);
            }
            // Unity also sends OnTriggerExit2D when a pair stops touching and needs a Rigidbody2D
            // on one side; this stub does neither.
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public class Sprite : Object { }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state;

        /// <summary>
        /// No controller runs: Play only records the state name and parameters are only stored, so
        /// no transition ever happens.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    // Plays when enabled, as with play-on-awake; a pooled effect (disableOnStop, the engine's
    // Disable stop action) deactivates its object once its duration has passed.
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        public bool disableOnStop;
        float stopTime;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            stopTime = Time.time + duration;
        }

        public void Stop() { isPlaying = false; }

        void OnEnable() { Play(); }

        void Update()
        {
            if (isPlaying && Time.time >= stopTime)
            {
                isPlaying = false;
                if (disableOnStop) gameObject.SetActive(false);
            }
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true, mute;
        public float volume = 1f, pitch = 1f, spatialBlend, panStereo;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Pause or Stop, since no clip length is counted, and
            // playOnAwake is never acted on, unlike Unity.
            isPlaying = clip != null;
            if (clip != null) Report(clip);
        }

        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { Report(oneShot); }

        void Report(AudioClip played)
        {
            Debug.Log(string.Format("Audio {0}: {1} (volume {2:0.##}, pitch {3:0.##}{4})", name, played.name, volume, pitch, mute ? ", muted" : ""));
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // The phone's Java bridge: each call logs its class, method and arguments and gives back an
    // object to go on with.
    public class AndroidJavaObject
    {
        protected string className;

        protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("Java: new " + className + Format(args));
        }

        static string Format(object[] args) { return "(" + string.Join(", ", args) + ")"; }

        T Answer<T>(string what, object[] args)
        {
            Debug.Log("Java: " + className + "." + what + Format(args));
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + what);
            return (T)(object)new AndroidJavaObject { className = className + "." + what };
        }

        public void Call(string methodName, params object[] args) { Answer<AndroidJavaObject>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
        public Vector2 velocity;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}
