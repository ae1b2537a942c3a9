// Stand-in for the Unity engine (namespace UnityEngine), called members only. Engine.Step runs one frame as
// Unity does: Awake and Start once, then Update on every active MonoBehaviour (found by reflection), then the
// coroutines. The host (the example, the tests) sets the screen, the data path, the network, keys and touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Only a GameObject is destroyed, and at once, with all its children; Unity waits until
        /// the end of the frame, and it also removes a component passed to it, which does nothing
        /// here.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null || go.destroyed)
            {
                return;
            }
            go.destroyed = true;
            Engine.objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
            go.transform.SetParent(null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied, components are shallow copies that keep their awoken
            // and started flags, and position and rotation stay at their defaults, unlike Unity,
            // which copies them and calls Awake on the clone.
            return (T)(Object)Clone((GameObject)(Object)original, null);
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component d = (Component)c.MemberwiseClone();
                    d.gameObject = copy;
                    copy.components.Add(d);
                }
            }
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T)
                        {
                            found.Add((T)(Object)c);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// The routine is not tied to this behaviour, so it keeps running after its object is
        /// deactivated or destroyed, unlike Unity, which stops it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(routine);
        }

        internal void Send(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                Engine.Run(() => m.Invoke(this, null));
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; internal set; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, as Unity would send.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Positions do not follow the parent here, and only this transform's own position,
        /// rotation and scale are used, while Unity applies the whole parent chain.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(localScale, point);
        }

        /// <summary>
        /// Inactive children are included, unlike Unity's default, which skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            T own = GetComponent<T>();
            if (own != null)
            {
                found.Add(own);
            }
            foreach (Transform child in children)
            {
                found.AddRange(child.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();

        public static GameObject[] Objects { get { return objects.ToArray(); } }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Time.time = 0;
            Input.EndFrame();
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Disabled behaviours get neither Awake nor Start, unlike Unity, which calls Awake on
            // a disabled script of an active object.
            MonoBehaviour[] live = FindBehaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in FindBehaviours())
            {
                if (b.started)
                {
                    b.Send("Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!r.Advance())
                {
                    routines.Remove(r);
                }
            }
            Input.EndFrame();
        }

        static MonoBehaviour[] FindBehaviours()
        {
            return Array.FindAll(Object.FindObjectsOfType<MonoBehaviour>(), b => b.enabled);
        }

        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine(routine);
            if (r.Advance())
            {
                routines.Add(r);
            }
            return new Coroutine();
        }

        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        class Routine
        {
            Stack<IEnumerator> stack = new Stack<IEnumerator>();
            object wait;
            float left;

            public Routine(IEnumerator e)
            {
                stack.Push(e);
            }

            public bool Advance()
            {
                if (wait is WaitForSeconds)
                {
                    left -= Time.deltaTime;
                    if (left > 0)
                    {
                        return true;
                    }
                }
                CustomYieldInstruction custom = wait as CustomYieldInstruction;
                if (custom != null && custom.keepWaiting)
                {
                    return true;
                }
                wait = null;
                try
                {
                    while (stack.Count > 0)
                    {
                        IEnumerator top = stack.Peek();
                        if (!top.MoveNext())
                        {
                            stack.Pop();
                            continue;
                        }
                        IEnumerator inner = top.Current as IEnumerator;
                        if (inner != null)
                        {
                            stack.Push(inner);
                            continue;
                        }
                        wait = top.Current;
                        WaitForSeconds seconds = wait as WaitForSeconds;
                        if (seconds != null)
                        {
                            left = seconds.seconds;
                        }
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return false;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static string persistentDataPath;
        public static int targetFrameRate;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine("exception: " + e);
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static KeyCode keyDown;
        static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == keyDown;
        }

        public static void Feed(KeyCode key, params Touch[] frameTouches)
        {
            keyDown = key;
            touches = frameTouches;
        }

        internal static void EndFrame()
        {
            Feed(KeyCode.None);
        }
    }
}
