/*
 * Engine stand-in: the frame loop that the host and the tests drive. It keeps the loaded scene,
 * calls the scripts' messages as the engine does (Awake once when an object is first active,
 * OnEnable and OnDisable on each change, Start once before the first update and only while
 * active, then FixedUpdate, the 2D physics step and Update each frame of 0.02 simulated seconds,
 * coroutines, and the destruction of what was destroyed during the frame), loads the scenes that
 * the host registered, and holds the prefabs (assets), which take no part in the lifecycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FixedDeltaTime = 0.02f;

        /// <summary>Where Debug.Log, Application.OpenURL and the ad stand-in print.</summary>
        public static Action<string> Output = Console.WriteLine;

        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        private static bool building;
        private static bool assetMode;
        private static int sceneToLoad = -1;
        private static AsyncOperation asyncLoad;
        private static int asyncScene;

        public static IReadOnlyList<GameObject> Roots => roots;

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        /// <summary>
        /// Creates a prefab: an object outside the scene that takes no part in the lifecycle until
        /// it is instantiated. Objects parented to it are prefab parts too.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            assetMode = true;
            try
            {
                GameObject prefab = new GameObject(name);
                prefab.isAsset = true;
                return prefab;
            }
            finally
            {
                assetMode = false;
            }
        }

        /// <summary>Clears the scene and the registries, as a new start of the program.</summary>
        public static void ResetAll()
        {
            UnloadScene();
            scenes.Clear();
            Resources.Clear();
            Input.touches = new Touch[0];
            sceneToLoad = -1;
            asyncLoad = null;
            PlayerPrefs.Reload();
        }

        public static void LoadScene(int index)
        {
            UnloadScene();
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                Refresh(root, true, true);
            }
            RunStarts();
        }

        internal static void RequestScene(int index)
        {
            sceneToLoad = index;
        }

        internal static AsyncOperation RequestSceneAsync(int index)
        {
            asyncLoad = new AsyncOperation();
            asyncScene = index;
            return asyncLoad;
        }

        /// <summary>Runs one frame of FixedDeltaTime seconds with the given touches on the screen.</summary>
        public static void Frame(params Touch[] touches)
        {
            Input.touches = touches ?? new Touch[0];
            // Each frame lasts exactly FixedDeltaTime here, so Time.deltaTime is always 0.02,
            // whereas Unity sets it to the measured time of the frame. FixedUpdate and Update also
            // run the same number of times in this stub: one of each per frame.
            Time.deltaTime = FixedDeltaTime;

            DestroyPending();
            RunStarts();
            foreach (MonoBehaviour b in Live())
            {
                Call(b, "FixedUpdate");
            }
            Physics2D.Step();
            foreach (MonoBehaviour b in Live())
            {
                Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed)
                {
                    coroutines.Remove(c);
                }
                else if (c.owner.gameObject.activeInHierarchy && !c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                }
            }

            DestroyPending();

            Input.touches = new Touch[0];

            if (asyncLoad != null)
            {
                // Progress here rises by 0.9 / 25 each frame, whatever the scene holds, so an
                // asynchronous load always finishes on its 25th frame. In Unity, the time a load
                // takes depends on the actual loading work.
                asyncLoad.progress = Math.Min(0.9f, asyncLoad.progress + 0.9f / 25f);
                if (asyncLoad.progress >= 0.9f)
                {
                    AsyncOperation done = asyncLoad;
                    asyncLoad = null;
                    LoadScene(asyncScene);
                    done.isDone = true;
                }
            }
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                LoadScene(index);
            }
        }

        /// <summary>Destroys what was destroyed since the last time: at the end of a frame, and before the physics of the frame after a command.</summary>
        private static void DestroyPending()
        {
            foreach (Object obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedDeltaTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => !b.destroyed))
            {
                Call(b, "OnApplicationQuit");
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => !b.destroyed))
            {
                Call(b, "OnApplicationPause", paused);
            }
        }

        /// <summary>Every object of the scene, roots first, each followed by its children.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject g in Subtree(root, false))
                {
                    yield return g;
                }
            }
        }

        private static IEnumerable<GameObject> Subtree(GameObject g, bool childrenFirst)
        {
            if (!childrenFirst)
            {
                yield return g;
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                foreach (GameObject d in Subtree(child.gameObject, childrenFirst))
                {
                    yield return d;
                }
            }
            if (childrenFirst)
            {
                yield return g;
            }
        }

        internal static bool InScene(GameObject g)
        {
            Transform t = g.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return !t.gameObject.isAsset && !g.destroyed;
        }

        private static bool Active(MonoBehaviour b) => !b.destroyed && b.isEnabled && b.enableCalled && b.owner.activeInHierarchy;

        /// <summary>Calls Start once, before the behaviour's first update and only while it is active.</summary>
        private static void StartIfDue(MonoBehaviour b)
        {
            if (!b.started && Active(b))
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                StartIfDue(b);
                if (Active(b))
                {
                    yield return b;
                }
            }
        }

        private static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                StartIfDue(behaviours[i]);
            }
        }

        internal static void RegisterNew(GameObject g)
        {
            if (!assetMode)
            {
                roots.Add(g);
            }
        }

        internal static void AttachComponent(GameObject g, Component c)
        {
            c.owner = g;
            g.components.Add(c);
            if (c is Collider2D collider)
            {
                colliders.Add(collider);
            }
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
            }
            else
            {
                roots.Remove(t.gameObject);
            }
            t.parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(t);
            }
            else if (!t.gameObject.isAsset)
            {
                roots.Add(t.gameObject);
            }
        }

        /// <summary>
        /// Brings the behaviours of an object (and, when recursive, of its children, parents first,
        /// or children first for a scene that was just loaded) in line with whether they are
        /// active: Awake the first time, then OnEnable or OnDisable on each change. While a scene
        /// is being built, this waits until it is built.
        /// </summary>
        internal static void Refresh(GameObject g, bool recursive = true, bool childrenFirst = false)
        {
            if (building)
            {
                return;
            }
            foreach (GameObject o in recursive ? Subtree(g, childrenFirst).ToArray() : new[] { g })
            {
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
                {
                    bool live = !b.destroyed && InScene(o) && o.activeInHierarchy;
                    if (live && !b.awoken)
                    {
                        b.awoken = true;
                        behaviours.Add(b);
                        Call(b, "Awake");
                    }
                    live = !b.destroyed && InScene(o) && o.activeInHierarchy;
                    if (live && b.isEnabled && !b.enableCalled)
                    {
                        b.enableCalled = true;
                        Call(b, "OnEnable");
                    }
                    else if (b.enableCalled && !(live && b.isEnabled))
                    {
                        b.enableCalled = false;
                        Call(b, "OnDisable");
                    }
                }
            }
        }

        private static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                }
                found = list.ToArray();
                methodCache[(type, name)] = found;
            }
            return found;
        }

        private static void Call(MonoBehaviour b, string name, object argument = null)
        {
            CallMessage(b, name, argument);
        }

        /// <summary>Calls the behaviour's method of that name with no parameter or with the value.</summary>
        internal static void CallMessage(MonoBehaviour b, string name, object value)
        {
            foreach (MethodInfo method in Methods(b.GetType(), name))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0 || value == null || parameters[0].ParameterType.IsInstanceOfType(value))
                {
                    Invoke(method, b, parameters.Length == 0 ? null : new[] { value });
                    return;
                }
            }
        }

        internal static void Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                object result = method.Invoke(target, arguments);
                if (result is IEnumerator routine && target is MonoBehaviour b)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                // The engine logs a script's exception and goes on with the frame.
                Exception inner = e.InnerException;
                string at = inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " " + at);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (routine.MoveNext())
            {
                coroutines.Add(c);
            }
            return c;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    Call(b, "OnDisable");
                }
                component.destroyed = true;
                component.owner.components.Remove(component);
                return;
            }
            GameObject g = obj is Transform t ? t.gameObject : (GameObject)obj;
            foreach (GameObject o in Subtree(g, true).ToArray())
            {
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>())
                {
                    if (b.enableCalled)
                    {
                        b.enableCalled = false;
                        Call(b, "OnDisable");
                    }
                    Call(b, "OnDestroy");
                }
                foreach (Component c in o.components)
                {
                    c.destroyed = true;
                }
                o.destroyed = true;
            }
            if (g.transform.parentTransform != null)
            {
                g.transform.parentTransform.children.Remove(g.transform);
            }
            roots.Remove(g);
        }

        private static void UnloadScene()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            colliders.RemoveAll(c => c.destroyed);
            Physics2D.Clear();
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasAssetMode = assetMode;
            bool wasBuilding = building;
            assetMode = true;
            building = true;
            GameObject copy;
            try
            {
                copy = Clone(source, map);
            }
            finally
            {
                assetMode = wasAssetMode;
                building = wasBuilding;
            }
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (!assetMode)
            {
                roots.Add(copy);
            }
            else
            {
                copy.isAsset = true;
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            Refresh(copy);
            return original is Component ? (T)map[original] : (T)(Object)copy;
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                AttachComponent(copy, cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engineAssembly = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Of script types, only public fields are copied. Unity also copies private
                    // fields marked for serialization, so these keep their initial values in this
                    // stub's clones.
                    if (!engineType && !f.IsPublic)
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    // Fields that hold lists, arrays or other plain classes, other than
                    // UnityEvents, are not copied. A clone keeps whatever its constructor and
                    // field initializers give. Unity serializes such fields and gives the copy
                    // their contents.
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string))
                    {
                        f.SetValue(to, value);
                    }
                    else if (typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, value != null && map.TryGetValue((Object)value, out Object mapped) ? mapped : value);
                    }
                    else if (value is UnityEventBase unityEvent)
                    {
                        f.SetValue(to, unityEvent.CloneFor(map));
                    }
                }
            }
            if (from is Behaviour fb)
            {
                ((Behaviour)to).isEnabled = fb.isEnabled;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime = Engine.FixedDeltaTime;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        /// <summary>
        /// The getter of fingerId is internal in this stub. Unity lets any script read fingerId.
        /// </summary>
        public int fingerId { internal get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition => touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output(message?.ToString());
        public static void LogError(object message) => Engine.Output("error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value, where Unity returns the identifier set in the player settings.
        /// </summary>
        public static string identifier => "com.example.factorygame";

        /// <summary>
        /// Only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Output("open URL: " + url);
    }

    /// <summary>What the host registered under each path, in order.</summary>
    public static class Resources
    {
        private static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        public static void Register(string path, Object asset)
        {
            assets.Add((path.TrimEnd('/'), asset));
        }

        internal static void Clear() => assets.Clear();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            // Only assets the host registered under exactly this path are found. Unity loads them
            // from the project's Resources folders.
            return assets.Where(a => a.path == path.TrimEnd('/') && systemTypeInstance.IsInstanceOfType(a.asset)).Select(a => a.asset).ToArray();
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the scene with scene index at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestSceneAsync(sceneBuildIndex);
    }
}
