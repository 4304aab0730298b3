// Stands in for the Unity engine: only the members of UnityEngine, UnityEngine.Events, UnityEngine.UI
// and TMPro that src/ calls, and Engine, the frame loop that the player drives in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position;
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// A box of the given size centred on its object's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Returns the first Camera of any object, in creation order. Unity's Camera.main returns
        /// the first enabled camera tagged MainCamera, so here an untagged camera still counts.
        /// </summary>
        public static Camera main => Engine.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// The screen point is the world point: the ray looks straight into the scene from it.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = position };
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            foreach (var box in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider>()).Where(b => b != null))
            {
                var centre = box.transform.position;
                // Only x and y are compared and the first box in object order wins, ignoring
                // depth. Unity's Raycast follows the ray's direction and reports the closest hit.
                if (Math.Abs(ray.origin.x - centre.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - centre.y) <= box.size.y / 2)
                {
                    hitInfo = new RaycastHit { collider = box };
                    return true;
                }
            }
            hitInfo = default;
            return false;
        }
    }

    public struct Touch
    {
        public Vector3 position;
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public static class Application
    {
        public static bool runInBackground;

        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it in the system's browser as Unity does.
            Console.WriteLine("OpenURL " + url);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal string name;
        internal IEnumerator routine;
        internal DateTime resume;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var coroutine = new Coroutine { name = methodName, routine = (IEnumerator)method.Invoke(this, null) };
            coroutines.Add(coroutine);
            Engine.Step(this, coroutine);
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(c => c.name == methodName);
        }
    }

    /// <summary>
    /// What Unity's player loop does for the scene: Start once, then Update, on every behaviour, then
    /// the coroutines whose wait is over; an exception is printed and the frames go on.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();

        public static void Frame(params Touch[] touches)
        {
            Input.touches = touches;
            // Every behaviour gets Start and Update, even on an object that is inactive in the
            // hierarchy, unlike Unity, which skips them there.
            var behaviours = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            foreach (var behaviour in behaviours)
            {
                foreach (var coroutine in behaviour.coroutines.Where(c => c.resume <= DateTime.Now).ToList())
                {
                    if (behaviour.coroutines.Contains(coroutine))
                    {
                        Step(behaviour, coroutine);
                    }
                }
            }
            Input.touches = new Touch[0];
        }

        public static void Log(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
            }
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
            {
                Log(() => method.Invoke(behaviour, null));
            }
        }

        internal static void Step(MonoBehaviour behaviour, Coroutine coroutine)
        {
            var running = false;
            Log(() => running = coroutine.routine.MoveNext());
            if (running)
            {
                var wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.resume = DateTime.Now.AddSeconds(wait == null ? 0 : wait.seconds);
            }
            else
            {
                behaviour.coroutines.Remove(coroutine);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void RemoveAllListeners()
        {
            listeners = null;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
