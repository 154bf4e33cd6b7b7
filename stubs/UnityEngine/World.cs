// Stand-in for the Unity engine's player loop: the scene's objects, frames, coroutines,
// destruction, messages, Instantiate and scene loads. Driven by UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<Component> awake = new HashSet<Component>();
        internal static HashSet<Component> started = new HashSet<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float left)> pendingDestroy = new List<(Object, float)>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static bool buildingAsset;
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static int frame;

        internal static void Reset()
        {
            objects.Clear(); awake.Clear(); started.Clear(); coroutines.Clear();
            pendingDestroy.Clear(); resources.Clear();
            pendingScene = null; activeScene = ""; frame = 0; buildingAsset = false;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        // Calls a message method by name; returns whether a receiver was found.
        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            if (!(c is MonoBehaviour)) return false;
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            if (n > 1) return false;
            object[] args = n == 0 ? new object[0] : new[] { hasArg ? arg : null };
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (r is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
            return true;
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg)
        {
            bool found = false;
            foreach (Component c in go.components.ToList())
                if (!c.destroyed && Call(c, name, arg, hasArg)) found = true;
            if (!found) Debug.Log("SendMessage " + name + " has no receiver!");
        }

        internal static void Awaken(Component c)
        {
            if (awake.Contains(c) || c.destroyed) return;
            awake.Add(c);
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }

        internal static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (Transform child in go.transform.children.ToList()) Walk(child.gameObject, action);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            Walk(go, g =>
            {
                if (!g.activeSelfValue) return;
                foreach (Component c in g.components.ToList())
                {
                    if (nowActive) { if (!awake.Contains(c)) Awaken(c); else if (c is Behaviour b && b.enabled) Call(c, "OnEnable"); }
                    else
                    {
                        if (c is Behaviour b && b.enabled && awake.Contains(c)) Call(c, "OnDisable");
                        foreach (Coroutine r in coroutines) if (r.owner == c) r.stopped = true;
                    }
                }
            });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, lastFrame = frame };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until its next yield.
        static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            while (co.stack.Count > 0 && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                if (y is WaitForSeconds w) co.waitLeft = w.seconds;
                else if (y is WaitForSecondsRealtime wr) co.waitLeft = wr.seconds;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waiting;
            if (w is WaitForSeconds) { co.waitLeft -= Time.deltaTime; return co.waitLeft <= 0; }
            if (w is WaitForSecondsRealtime) { co.waitLeft -= Time.unscaledDeltaTime; return co.waitLeft <= 0; }
            if (w is Coroutine other) return other.done || other.stopped;
            return true;
        }

        internal static void Frame(float seconds)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;

            var behaviours = LiveBehaviours();
            foreach (Component c in behaviours)
                if (!started.Contains(c) && Live(c)) { started.Add(c); Call(c, "Start"); }
            foreach (Component c in behaviours)
                if (started.Contains(c) && Live(c)) Call(c, "Update");
            foreach (Component c in LiveBehaviours())
                if (started.Contains(c) && Live(c)) Call(c, "LateUpdate");

            foreach (GameObject go in objects.ToList())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                // Rigidbodies move once per frame after LateUpdate, by velocity alone; Unity steps
                // physics at fixed intervals before Update and calls FixedUpdate, which this loop
                // never calls.
                if (rb != null) go.transform.position += rb.velocity * Time.deltaTime;
            }

            // Coroutines resume after LateUpdate here, whereas Unity resumes null and
            // WaitForSeconds yields between Update and LateUpdate.
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.stopped || co.done || co.lastFrame >= frame) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.stopped || c.done);

            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                var p = pendingDestroy[i];
                p.left -= Time.deltaTime;
                pendingDestroy[i] = p;
            }
            foreach (var p in pendingDestroy.Where(x => x.left <= 0).ToList())
            {
                pendingDestroy.Remove(p);
                if (p.obj) DestroyNow(p.obj);
            }

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToList())
                    if (go && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
                // Only the name changes; no objects of the named scene are created in this loop,
                // unlike Unity, which loads them.
                activeScene = name;
            }
            Input.EndFrame();
        }

        static bool Live(Component c)
        {
            return !c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy;
        }

        static List<Component> LiveBehaviours()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour && Live(c)) list.Add(c);
            return list;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add((obj, t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (awake.Contains(c) && c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled) Call(c, "OnDisable");
            if (awake.Contains(c)) Call(c, "OnDestroy");
            c.destroyed = true;
            foreach (Coroutine co in coroutines) if (co.owner == c) co.stopped = true;
            awake.Remove(c); started.Remove(c);
        }

        // Instantiate: clones the object with its children and components; references into the
        // original's hierarchy are pointed at the clone's.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An asset that is neither GameObject nor Component, such as a ScriptableObject or
            // Material, comes back as the same object, whereas Unity returns a copy.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.transform.CopyFrom(source.transform);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            copy.name = source.name + "(Clone)";
            if (copy.activeInHierarchy)
                Walk(copy, g => { if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Awaken(c); });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) ;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
                rt.gameObject = copy;
                copy.components[0] = rt;
            }
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentValue = copy.transform;
                copy.transform.children.Add(cc.transform);
                cc.transform.CopyFrom(child);
            }
            return copy;
        }

        // The serializer's defaults: empty strings, lists, arrays and events instead of null.
        internal static void InitSerialized(Component c)
        {
            // A null field of a serializable class type stays null; Unity's serializer also fills
            // such fields with new instances.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t.Namespace?.StartsWith("UnityEngine") != true; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Namespace?.StartsWith("UnityEngine") == true;
                    if (!serialized || f.IsInitOnly) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is Events.UnityEventBase ev) return ev.Clone(x => CopyValue(x, map));
            // Instances of plain serializable classes and other reference values are shared
            // between original and clone, whereas Unity gives the clone its own copies.
            return v;
        }
    }
}
