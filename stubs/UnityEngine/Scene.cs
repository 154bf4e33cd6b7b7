// Stand-in for the Unity engine's scene components: camera, renderers, sprites, colliders,
// raycasts, Rigidbody, Animator and audio. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public static Camera main
        {
            // Returns the first enabled Camera on an active object with no tag check; Unity picks
            // the first enabled camera tagged MainCamera.
            get { return World.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
        // Maps the screen around the camera's position; z is the distance along its forward.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Treats the camera as orthographic whatever orthographic holds; Unity projects
            // through the frustum for a perspective camera.
            float unit = orthographicSize / (Screen.height / 2f);
            var local = new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(local.x / unit + Screen.width / 2f, local.y / unit + Screen.height / 2f, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    // A blank placeholder of the size the host gives, in world units.
    public class Sprite : Object
    {
        public Vector2 size;
        public Sprite() : this("sprite", new Vector2(1, 1)) { }
        public Sprite(string name, Vector2 size) { this.name = name; this.size = size; }
        /// <summary>
        /// Centred on the origin regardless of pivot, whereas Unity's sprite bounds follow the
        /// sprite's pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public int sortingOrder;
        /// <summary>
        /// An empty box at the position, unlike Unity, which encloses the rendered mesh.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                Vector2 s = sprite != null ? sprite.size : Vector2.zero;
                Vector3 l = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), 0));
            }
        }
    }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal abstract bool ContainsLocal(Vector2 p);
        internal bool OverlapPoint(Vector2 world)
        {
            Vector3 s = transform.lossyScale;
            if (s.x == 0 || s.y == 0) return false; // a collider scaled to nothing is never hit
            Vector3 l = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
            return ContainsLocal(new Vector2(l.x, l.y) - offset);
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool ContainsLocal(Vector2 p) { return Math.Abs(p.x) <= size.x / 2 && Math.Abs(p.y) <= size.y / 2; }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public static class Physics2D
    {
        // With a zero direction: the enabled 2D collider that contains the point, nearest the camera.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // direction is ignored, so every call is a point test; Unity casts along a nonzero
            // direction.
            Collider2D hit = World.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && !c.destroyed && c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit, point = origin };
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        public override Bounds bounds
        {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale); return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
        }
        // Slab test in the box's own space; the ray parameter is the same in both spaces.
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = 0, tmax = float.MaxValue;
            distance = 0;
            Vector3 l = transform.lossyScale;
            if (l.x == 0 || l.y == 0 || l.z == 0) return false; // a box scaled to nothing is never hit
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        // The nearest enabled 3D collider the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()))
            {
                if (!c.enabled || c.destroyed || !c.Intersect(ray, out float d) || d >= best) continue;
                best = d;
                hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hit.collider != null;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// No gravity, drag or collisions act here: World.Frame only adds velocity times deltaTime
        /// to the position.
        /// </summary>
        public Vector3 velocity;
        public float mass = 1;
        public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }
    }
    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) { return stateName == name || (stateName != null && stateName.EndsWith("." + name)); }
    }

    // Keeps parameters and the current state; no clips or controllers.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public string currentState = "";
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void Play(string stateName) { currentState = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AudioClip : Object
    {
    }

    // Clip, volume, loop, time and isPlaying follow the calls; no sound is made.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>
        /// Never advances while playing, unlike Unity, where it follows playback.
        /// </summary>
        public float time;
        bool playing, paused;
        /// <summary>
        /// Stays true until Stop or Pause even for a non-looping clip; Unity's turns false when the
        /// clip ends.
        /// </summary>
        public bool isPlaying { get { return playing && !paused && clip != null; } }
        public void Play() { playing = true; paused = false; }
        /// <summary>
        /// The delay is ignored and playback starts at once.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }
}
