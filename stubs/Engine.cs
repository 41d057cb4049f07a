// Stand-in for the Unity engine's player loop (not the engine): frames, lifecycle callbacks by name,
// coroutines, deferred destruction, Instantiate with field copies, and scenes by build index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        public int buildIndex;
        public string name;
        public bool loaded = true;
    }

    /// <summary>Host side: runs frames, keeps the event log, registers scene builders.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Pending = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> _timedDestroys = new List<(Object, float)>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<(float time, Action action)> _scheduled = new List<(float, Action)>();
        static readonly List<Action> _sceneOps = new List<Action>();
        static readonly Dictionary<int, (string name, Action build)> _builders = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static SceneData Active;
        static SceneData _building;
        static readonly SceneData _kept = new SceneData { buildIndex = -1, name = "DontDestroyOnLoad" };
        static float _fixedTime;

        /// <summary>What happened: sounds, triggers, scene loads and Debug lines.</summary>
        public static readonly List<string> Log = new List<string>();

        public static bool QuitRequested { get; internal set; }

        internal static SceneData SceneForNew => _building ?? Active;

        /// <summary>Clears every object, scene, timer and input: a fresh start with one empty scene.</summary>
        public static void Reset()
        {
            foreach (var g in Objects.ToArray())
            {
                g._destroyed = true;
            }
            Objects.Clear();
            Pending.Clear();
            Coroutines.Clear();
            _timedDestroys.Clear();
            _destroyQueue.Clear();
            _scheduled.Clear();
            _sceneOps.Clear();
            _builders.Clear();
            Scenes.Clear();
            Log.Clear();
            Physics2D.Reset();
            NavMesh.Surface = null;
            Input.Reset();
            Time.Reset();
            AudioListener.volume = 1f;
            QuitRequested = false;
            _fixedTime = 0;
            Active = new SceneData { buildIndex = -1, name = "Untitled" };
            Scenes.Add(Active);
        }

        static Engine()
        {
            Reset();
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => _builders[buildIndex] = (name, build);

        internal static void Write(string line) => Log.Add(line);

        internal static IEnumerable<GameObject> LiveObjects() => Objects.ToArray().Where(g => g.Live);

        /// <summary>The components of type T on every active object in a loaded scene.</summary>
        internal static List<T> ActiveComponents<T>() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToList();

        /// <summary>Runs frames for that many real seconds, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !QuitRequested; i++)
            {
                Step();
            }
        }

        /// <summary>One frame of 1/60 real seconds.</summary>
        public static void Step()
        {
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            FlushPending();
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b._started))
            {
                b._started = true;
                // The value Start returns is thrown away here. An IEnumerator Start therefore
                // never runs its body in this stub, unlike Unity, which starts such a Start as a
                // coroutine.
                Call(b, "Start");
            }

            float frameDelta = Time.deltaTime;
            int steps = 0;
            // This stub stops catching up after ten FixedUpdate steps in one frame, and the clamp
            // below drops the rest of the backlog. Unity instead limits catch-up through
            // Time.maximumDeltaTime.
            while (Time.time - _fixedTime >= Time.fixedDeltaTime && steps++ < 10)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each(Behaviours(), "FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            _fixedTime = Math.Max(_fixedTime, Time.time - Time.fixedDeltaTime);
            Time.deltaTime = frameDelta;

            Each(behaviours, "Update");
            NavMeshAgent.MoveAll(Time.deltaTime);
            StepCoroutines();
            Each(Behaviours(), "LateUpdate");

            foreach (var due in _scheduled.Where(s => s.time <= Time.time).ToArray())
            {
                _scheduled.Remove(due);
                due.action();
            }
            foreach (var due in _timedDestroys.Where(d => d.time <= Time.time).ToArray())
            {
                _timedDestroys.Remove(due);
                _destroyQueue.Add(due.target);
            }
            while (_destroyQueue.Count > 0)
            {
                var obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            var ops = _sceneOps.ToArray();
            _sceneOps.Clear();
            foreach (var op in ops)
            {
                op();
            }
            Input.EndFrame();
            Time.frameCount++;
        }

        static List<MonoBehaviour> Behaviours() =>
            ActiveComponents<MonoBehaviour>().Where(b => b.enabled && b._awoken && !b._destroyed).ToList();

        static void Each(List<MonoBehaviour> behaviours, string method)
        {
            foreach (var b in behaviours)
            {
                if (b._started && !b._destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, method);
                }
            }
        }

        internal static void Schedule(float delay, Action action) => _scheduled.Add((Time.time + delay, action));

        /// <summary>Calls a method by name on c, private or inherited; an exception is logged and the frame goes on.</summary>
        internal static object Call(Component c, string method, object arg = null, bool withArg = false)
        {
            var key = (c.GetType(), method, withArg && arg != null ? 1 : 0);
            if (!_methods.TryGetValue(key, out var info))
            {
                for (var t = c.GetType(); t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == key.Item3);
                }
                _methods[key] = info;
            }
            if (info == null)
            {
                return null;
            }
            try
            {
                return info.Invoke(c, key.Item3 == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{e.InnerException.GetType().Name} in {c.GetType().Name}.{method}: {e.InnerException.Message}");
                return null;
            }
        }

        internal static void FlushPending()
        {
            var pending = Pending.ToArray();
            Pending.Clear();
            foreach (var c in pending)
            {
                if (!c._destroyed && c.gameObject.Live && c.gameObject.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        static void Wake(Component c)
        {
            if (c is Behaviour b && !b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
                if (b.enabled && !b._destroyed)
                {
                    Call(b, "OnEnable");
                }
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform._children.ToArray().SelectMany(t => Tree(t.gameObject)));

        internal static void Activate(GameObject g)
        {
            foreach (var obj in Tree(g).Where(o => o.activeInHierarchy))
            {
                foreach (var b in obj._components.OfType<Behaviour>().ToArray())
                {
                    if (!b._awoken)
                    {
                        Pending.Remove(b);
                        Wake(b);
                    }
                    else if (b.enabled)
                    {
                        Call(b, "OnEnable");
                    }
                }
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var obj in Tree(g).Where(o => o._active))
            {
                foreach (var b in obj._components.OfType<Behaviour>().Where(b => b._awoken && b.enabled).ToArray())
                {
                    Call(b, "OnDisable");
                }
            }
            foreach (var co in Coroutines.Where(c => !c.owner.gameObject.activeInHierarchy))
            {
                co.done = true;
            }
        }

        static void StepCoroutines()
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (!co.done && (co.owner._destroyed || !co.owner.gameObject.activeInHierarchy))
                {
                    co.done = true;
                }
                if (!co.done && co.Ready())
                {
                    co.Advance();
                }
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed)
            {
                return;
            }
            if (t > 0)
            {
                _timedDestroys.Add((obj, Time.time + t));
            }
            else if (!_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject g)
            {
                foreach (var obj2 in Tree(g).Reverse())
                {
                    foreach (var c in obj2._components.ToArray())
                        DestroyComponent(c);
                    obj2._destroyed = true;
                    Objects.Remove(obj2);
                }
                g.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b._awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                }
                Call(b, "OnDestroy");
            }
            c._destroyed = true;
            foreach (var co in Coroutines.Where(co => co.owner == c))
            {
                co.done = true;
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null || g.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects");
                return;
            }
            g._scene = _kept;
        }

        // ----- Instantiate -----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map, parent == null ? SceneForNew : null);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            if (copy.Live && copy.activeInHierarchy)
            {
                foreach (var obj in Tree(copy).Where(o => o.activeInHierarchy))
                {
                    foreach (var c in obj._components.ToArray())
                    {
                        Wake(c);
                    }
                }
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, SceneData scene)
        {
            var types = source._components.Select(c => c.GetType()).ToArray();
            var copy = new GameObject(source.name, scene, new[] { types[0] });
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy._active = source._active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform._localPosition = source.transform._localPosition;
            copy.transform._localRotation = source.transform._localRotation;
            copy.transform._localScale = source.transform._localScale;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
            }
            foreach (var c in source._components.Skip(1))
            {
                map[c] = copy.Attach(c.GetType());
            }
            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, map, null).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField));
                    if (serialized && !f.IsInitOnly && Serializable(f.FieldType))
                    {
                        f.SetValue(to, Clone(f.GetValue(from), map));
                    }
                }
            }
        }

        /// <summary>
        /// Any struct passes this test, even one without [Serializable], so its field is copied to
        /// the clone. Unity does not serialize such a custom struct field, so its Instantiate
        /// leaves that field as the new component's own initial value.
        /// </summary>
        static bool Serializable(Type t) =>
            !typeof(Delegate).IsAssignableFrom(t) &&
            (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || t.IsArray ||
             typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) ||
             (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)));

        static object Clone(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Clone(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Clone(item, map));
                    }
                    return newList;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, copy, type, map);
            return copy;
        }

        // ----- Scenes -----

        internal static AsyncOperation QueueLoad(int buildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // For a build index with no registered builder, this stub returns an operation whose
            // isDone never becomes true, so a coroutine that yields it never resumes. Unity's
            // LoadSceneAsync returns null in this case.
            if (!_builders.TryGetValue(buildIndex, out var builder))
            {
                Debug.LogError($"Scene with build index {buildIndex} couldn't be loaded");
                return op;
            }
            _sceneOps.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var scene in Scenes.ToArray())
                    {
                        Unload(scene);
                    }
                }
                Write($"scene {buildIndex} {builder.name} loaded");
                var data = new SceneData { buildIndex = buildIndex, name = builder.name };
                Scenes.Add(data);
                if (mode == LoadSceneMode.Single)
                {
                    Active = data;
                }
                BuildScene(data, builder.build);
                op.isDone = true;
            });
            return op;
        }

        static void BuildScene(SceneData data, Action build)
        {
            _building = data;
            try
            {
                build();
            }
            finally
            {
                _building = null;
            }
            FlushPending();
        }

        internal static AsyncOperation QueueUnload(SceneData scene)
        {
            var op = new AsyncOperation();
            _sceneOps.Add(() =>
            {
                Unload(scene);
                op.isDone = true;
            });
            return op;
        }

        static void Unload(SceneData scene)
        {
            if (!scene.loaded)
            {
                return;
            }
            foreach (var g in Objects.Where(g => g.transform.parent == null && g._scene == scene).ToArray())
            {
                DestroyNow(g);
            }
            scene.loaded = false;
            Scenes.Remove(scene);
            if (Active == scene && Scenes.Count > 0)
            {
                Active = Scenes[0];
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator _routine;
        internal bool done;
        object _wait;
        float _until;
        int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        internal bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= _until;
                case WaitForSecondsRealtime _:
                    return Time.unscaledTime >= _until;
                case WaitUntil w:
                    return w.predicate();
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine co:
                    return co.done;
                default:
                    return Time.frameCount > _frame;
            }
        }

        internal void Advance()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError($"{e.GetType().Name} in a coroutine of {owner.GetType().Name}: {e.Message}");
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            _wait = _routine.Current;
            _frame = Time.frameCount;
            if (_wait is WaitForSeconds s)
            {
                _until = Time.time + s.seconds;
            }
            else if (_wait is WaitForSecondsRealtime r)
            {
                _until = Time.unscaledTime + r.seconds;
            }
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) => this.data = data;

        public int buildIndex => data?.buildIndex ?? -1;
        public string name => data?.name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.Active);

        /// <summary>Loads at the end of this frame, replacing every scene but the kept objects.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.QueueLoad(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueLoad(sceneBuildIndex, mode);

        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.QueueUnload(scene.data);
    }
}
