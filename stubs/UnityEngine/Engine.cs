// Stand-in for the Unity engine (it cannot run here): the part that the engine plays around the
// scripts. It keeps the scene's objects, calls the scripts' messages in Unity's order, runs the
// coroutines, loads scenes and clones objects. Its public members are the hooks that a host (the
// example, the tests) uses to drive it: register and load scenes, step frames, feed keys and the
// mouse, read what was drawn and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the repaint pass drew: kind is label, button, field or image.</summary>
    public struct DrawnItem
    {
        public string kind;
        public string text;
        public Rect rect;
        public Color color;
    }

    public static class Engine
    {
        /// <summary>Unscaled seconds of one frame; also the fixed physics step of game time.</summary>
        public const float FrameSeconds = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<string> log = new List<string>();
        static int pendingLoad = -1;
        static float fixedAccumulator;
        static bool building;
        static GameObject hovered;

        /// <summary>What the last repaint pass drew, in drawing order.</summary>
        public static readonly List<DrawnItem> Screen = new List<DrawnItem>();

        /// <summary>Segments kept by Debug.DrawLine and Debug.DrawRay since the frame began.</summary>
        public static readonly List<KeyValuePair<Vector3, Vector3>> Lines = new List<KeyValuePair<Vector3, Vector3>>();

        /// <summary>The name of the scene loaded last.</summary>
        public static string LoadedScene { get; private set; }

        internal static bool recording;

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isPrefab).ToArray();
        }

        /// <summary>The scene's root objects, in creation order.</summary>
        public static GameObject[] Roots()
        {
            return SceneObjects().Where(g => g.transform.parent == null).ToArray();
        }

        internal static Component CreateComponent(GameObject g, Type type, bool init)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = g;
            g.components.Add(c);
            if (init) SetSerializedDefaults(c);
            if (c is NetworkView v) v.Created();
            if (init && !building && !g.isPrefab && g.activeInHierarchy && c is MonoBehaviour b) Awake(b);
            return c;
        }

        /// <summary>Like Unity's serializer: public strings, arrays, lists and plain classes start non-null.</summary>
        static void SetSerializedDefaults(object o)
        {
            if (o.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, string.Empty);
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t)) f.SetValue(o, Activator.CreateInstance(t));
            }
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>The fields Unity would save: for the game's types the public ones, for the engine's all.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    // For the game's types, private fields marked [SerializeField] are skipped
                    // here, unlike Unity, which saves them and copies them on Instantiate. Only
                    // public fields get defaults and are cloned.
                    if (engine || f.IsPublic) yield return f;
                }
            }
        }

        internal static void SetActive(GameObject g, bool state, bool recursive)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(g.transform, tree);
            bool[] before = tree.Select(x => x.activeInHierarchy).ToArray();
            if (recursive) foreach (GameObject x in tree) x.activeSelf = state;
            else g.activeSelf = state;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (before[i] && !now) StopCoroutines(tree[i]);
                if (!before[i] && now && !building && !tree[i].isPrefab) AwakeObject(tree[i]);
            }
        }

        internal static void ParentChanged(Transform t)
        {
            if (!building && !t.gameObject.isPrefab && t.gameObject.activeInHierarchy) AwakeObject(t.gameObject);
        }

        static void Subtree(Transform t, List<GameObject> l)
        {
            l.Add(t.gameObject);
            foreach (Transform c in t.children) Subtree(c, l);
        }

        static void StopCoroutines(GameObject g)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner.gameObject == g) c.stopped = true;
        }

        internal static void Destroy(Object o, bool immediate)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (!immediate)
            {
                pendingDestroy.Add(o);
                return;
            }
            if (o is GameObject g)
            {
                if (g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
                List<GameObject> tree = new List<GameObject>();
                Subtree(g.transform, tree);
                foreach (GameObject x in tree)
                {
                    StopCoroutines(x);
                    foreach (Component c in x.components) MarkDestroyed(c);
                    x.destroyed = true;
                    if (hovered == x) hovered = null;
                }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                foreach (Coroutine co in coroutines)
                    if (co.owner == c) co.stopped = true;
                MarkDestroyed(c);
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is NetworkView v) v.Forget();
        }

        /// <summary>Takes the object and its children out of the scene; Instantiate clones it.</summary>
        public static void MakePrefab(GameObject g)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(g.transform, tree);
            foreach (GameObject x in tree) x.isPrefab = true;
        }

        // ---------------------------------------------------------------- cloning

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src.transform, map);
            foreach (KeyValuePair<Object, Object> p in map.ToArray())
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
            copy.name = src.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!building && copy.activeInHierarchy)
            {
                List<GameObject> tree = new List<GameObject>();
                Subtree(copy.transform, tree);
                foreach (GameObject x in tree) if (x.activeInHierarchy) AwakeObject(x);
            }
            return map[original];
        }

        static GameObject CloneTree(Transform t, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(t.name);
            g.layer = t.gameObject.layer;
            g.activeSelf = t.gameObject.activeSelf;
            map[t.gameObject] = g;
            map[t] = g.transform;
            g.transform.localPosition = t.localPosition;
            g.transform.localRotation = t.localRotation;
            g.transform.localScale = t.localScale;
            foreach (Component c in t.gameObject.components)
                if (!(c is Transform)) map[c] = CreateComponent(g, c.GetType(), false);
            foreach (Transform child in t.children)
            {
                GameObject gc = CloneTree(child, map);
                gc.transform.parentTransform = g.transform;
                g.transform.children.Add(gc.transform);
            }
            return g;
        }

        static readonly object NotCopied = new object();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map);
                if (v != NotCopied) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map);
                    if (e != NotCopied) r.SetValue(e, i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) r.Add(CopyValue(e, map));
                return r;
            }
            if (IsPlainSerializable(t))
            {
                object r = Activator.CreateInstance(t);
                CopyFields(v, r, map);
                return r;
            }
            return NotCopied;
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static bool HasMethod(MonoBehaviour b, string name) { return FindMethod(b.GetType(), name) != null; }

        /// <summary>Calls a message on a script; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static bool Invoke(MonoBehaviour b, string name, object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            Call(b, m, args);
            return true;
        }

        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            int n = m.GetParameters().Length;
            object[] a = new object[n];
            Array.Copy(args, a, Math.Min(n, args.Length));
            try
            {
                object r = m.Invoke(b, a);
                if (r is IEnumerator e) StartCoroutine(b, e);
            }
            catch (TargetInvocationException ex)
            {
                LogException(ex.InnerException);
            }
        }

        static void LogException(Exception ex)
        {
            string at = (ex.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            // Only the exception's type, its message and the first line of its stack are logged,
            // as one error line, where Unity logs the whole stack trace.
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + " " + at);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Invoke(b, "Awake", new object[0]);
        }

        static void AwakeObject(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Awake(b);
        }

        static List<MonoBehaviour> Live(bool needStarted)
        {
            List<MonoBehaviour> l = new List<MonoBehaviour>();
            foreach (GameObject g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                    if (c is MonoBehaviour b && b.enabled && b.awoken && (b.started || !needStarted)) l.Add(b);
            }
            return l;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Sends a frame message to every live script of the scene that has the method.</summary>
        internal static void Broadcast(string name, params object[] args)
        {
            foreach (MonoBehaviour b in Live(true))
                if (Alive(b)) Invoke(b, name, args);
        }

        /// <summary>Sends a network message to every awake script, started or not.</summary>
        internal static void SendToAll(string name, params object[] args)
        {
            foreach (MonoBehaviour b in Live(false))
                if (Alive(b)) Invoke(b, name, args);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = b };
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                co.stopped = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = y;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.stopped) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.stopped = true;
                    continue;
                }
                // Any other yielded value, WaitForEndOfFrame or WaitForFixedUpdate included,
                // resumes here after the next Update. Unity resumes WaitForEndOfFrame after the
                // frame is drawn and WaitForFixedUpdate after FixedUpdate.
                if (co.waitingFor is WaitForSeconds && Time.time < co.resumeTime) continue;
                if (co.waitingFor is Coroutine other && !other.done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
        }

        // ---------------------------------------------------------------- scenes

        /// <summary>Adds a scene; its index is the order of registration.</summary>
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) Debug.LogError("Level " + index + " couldn't be loaded");
            else pendingLoad = index;
        }

        /// <summary>Unloads the scene (but what was kept) and builds scene index, at once.</summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject g in Roots())
                if (!g.keepOnLoad) Destroy(g, true);
            LoadedScene = scenes[index].Key;
            Build(scenes[index].Value);
            Debug.Log("Loaded scene " + LoadedScene);
        }

        /// <summary>Builds objects as a scene file would: Awake comes once all of them and their fields are set.</summary>
        public static void Build(Action build)
        {
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject g in SceneObjects())
                if (g.activeInHierarchy) AwakeObject(g);
        }

        /// <summary>One editor tick: Update of the [ExecuteInEditMode] scripts, with Application.isPlaying false.</summary>
        public static void EditModeUpdate()
        {
            Application.isPlaying = false;
            try
            {
                foreach (GameObject g in SceneObjects())
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.enabled && b.GetType().IsDefined(typeof(ExecuteInEditMode), true))
                            Invoke(b, "Update", new object[0]);
                }
            }
            finally
            {
                Application.isPlaying = true;
            }
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>Runs one frame in Unity's order.</summary>
        public static void Step()
        {
            Lines.Clear();
            // Every frame lasts exactly FrameSeconds of unscaled time, however long the host
            // takes, where Unity measures each frame's real length.
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour b in Live(false))
            {
                if (b.started || !Alive(b)) continue;
                b.started = true;
                Invoke(b, "Start", new object[0]);
            }

            float frameDelta = Time.deltaTime;
            fixedAccumulator += frameDelta;
            Time.deltaTime = FrameSeconds;
            while (fixedAccumulator >= FrameSeconds - 1e-6f)
            {
                fixedAccumulator -= FrameSeconds;
                Broadcast("FixedUpdate");
                Physics.Simulate(FrameSeconds);
            }
            Time.deltaTime = frameDelta;

            MouseMessages();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            GuiPasses();
            EndOfFrame();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameSeconds);
            for (int i = 0; i < frames; i++) Step();
        }

        static void GuiPasses()
        {
            List<MonoBehaviour> gui = Live(true).Where(b => HasMethod(b, "OnGUI")).ToList();
            // One Layout event comes before all of the frame's input events and the Repaint,
            // whereas Unity sends a Layout event ahead of each other event.
            List<Event> events = new List<Event> { new Event(EventType.Layout) };
            events.AddRange(Input.TakeEvents());
            events.Add(new Event(EventType.Repaint));
            foreach (Event e in events)
            {
                Event.current = e;
                recording = e.type == EventType.Repaint;
                if (recording) Screen.Clear();
                foreach (MonoBehaviour b in gui)
                    if (Alive(b)) Invoke(b, "OnGUI", new object[0]);
            }
            recording = false;
            Event.current = null;
        }

        internal static void Record(string kind, string text, Rect r, Color color)
        {
            if (recording) Screen.Add(new DrawnItem { kind = kind, text = text, rect = r, color = color });
        }

        static void MouseMessages()
        {
            Camera cam = Camera.main;
            GameObject hit = null;
            if (cam != null)
            {
                RaycastHit best = new RaycastHit();
                if (Physics.Nearest(cam.ScreenPointToRay(Input.mousePosition), 10000, -1, ref best))
                    hit = best.collider.gameObject;
            }
            if (hit != hovered)
            {
                if (hovered != null) SendMessageQuiet(hovered, "OnMouseExit");
                hovered = hit;
                if (hit != null) SendMessageQuiet(hit, "OnMouseEnter");
            }
            // Only OnMouseEnter, OnMouseExit and OnMouseDown are sent. Unity also sends
            // OnMouseOver each frame while hovering, plus OnMouseDrag, OnMouseUp and
            // OnMouseUpAsButton.
            if (Input.clicked && hovered != null) SendMessageQuiet(hovered, "OnMouseDown");
        }

        /// <summary>Calls the message on every live script of the object; none need have it.</summary>
        internal static void SendMessageQuiet(GameObject g, string name, params object[] args)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && Alive(b)) Invoke(b, name, args);
        }

        static void EndOfFrame()
        {
            foreach (Object o in pendingDestroy.ToArray()) Destroy(o, true);
            pendingDestroy.Clear();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadScene(index);
            }
        }

        // ---------------------------------------------------------------- host input and output

        /// <summary>Key goes down in the next frame and stays held.</summary>
        public static void HoldKey(KeyCode key) { Input.Queue(key, true); }

        /// <summary>Key goes up in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { Input.Queue(key, false); }

        /// <summary>Key goes down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            HoldKey(key);
            Step();
            ReleaseKey(key);
        }

        /// <summary>Moves the mouse to a point in GUI coordinates (y from the top).</summary>
        public static void MoveMouse(Vector2 guiPoint) { Input.MoveTo(guiPoint); }

        /// <summary>Moves the mouse there and clicks in the next frame.</summary>
        public static void Click(Vector2 guiPoint)
        {
            Input.MoveTo(guiPoint);
            Input.QueueClick();
        }

        /// <summary>Types the characters in the next frame.</summary>
        public static void TypeText(string text) { foreach (char c in text) Input.QueueChar(c); }

        /// <summary>The lines logged since the last call.</summary>
        public static List<string> TakeLog()
        {
            List<string> l = new List<string>(log);
            log.Clear();
            return l;
        }

        internal static void AddLog(string line) { log.Add(line); }

        /// <summary>The centre of the button drawn with that text (markers such as &gt;text&lt; aside), if any.</summary>
        public static Vector2? FindButton(string text)
        {
            foreach (DrawnItem d in Screen)
                if ((d.kind == "button" || d.kind == "field") && string.Equals(d.text.Trim('>', '<'), text.Trim('>', '<'), StringComparison.OrdinalIgnoreCase))
                    return new Vector2(d.rect.x + d.rect.width / 2, d.rect.y + d.rect.height / 2);
            return null;
        }

        /// <summary>Keeps the preferences in this file: read now, written on each change.</summary>
        public static void UsePrefsFile(string path) { PlayerPrefs.UseFile(path); }

        /// <summary>A remote player connects to this server; the scripts get OnPlayerConnected.</summary>
        public static NetworkPlayer JoinPlayer() { return Network.Join(); }

        /// <summary>A remote player disconnects; the scripts get OnPlayerDisconnected.</summary>
        public static void LeavePlayer(NetworkPlayer player) { Network.Leave(player); }

        /// <summary>A copy of the prefab that a remote player made with Network.Instantiate, its views owned by that player.</summary>
        public static Object InstantiateOwnedBy(NetworkPlayer owner, Object prefab)
        {
            Object o = Clone(prefab, Vector3.zero, Quaternion.identity);
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            foreach (Component c in g.transform.GetComponentsInChildren(typeof(NetworkView), true)) ((NetworkView)c).ownerPlayer = owner;
            return o;
        }

        /// <summary>One state update: the writer's observed script writes a stream that the reader's observed script reads.</summary>
        public static void Synchronize(NetworkView writer, NetworkView reader)
        {
            List<object> data = new List<object>();
            Serialize(writer, new BitStream(data, true));
            Serialize(reader, new BitStream(data, false));
        }

        static void Serialize(NetworkView v, BitStream s)
        {
            if (v.observed is MonoBehaviour b) Invoke(b, "OnSerializeNetworkView", new object[] { s, new NetworkMessageInfo { from = v.ownerPlayer } });
        }

        /// <summary>Forgets every object, coroutine, key, preference and network state: a new empty world.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) Destroy(g, true);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            log.Clear();
            Screen.Clear();
            Lines.Clear();
            pendingLoad = -1;
            fixedAccumulator = 0;
            hovered = null;
            LoadedScene = null;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Application.isPlaying = true;
            Input.Reset();
            GUI.focus = null;
            PlayerPrefs.Reset();
            Network.Reset();
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
            RenderSettings.skybox = null;
        }
    }
}
