// Stand-in for the Unity engine's scripting types (UnityEngine), with only the members that the game's
// scripts call and the few that the host (example and tests) needs. Not the engine: nothing is rendered,
// heard or simulated beyond what Host does; 2D only, rotation is about z.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    #region Objects
    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        // True while the object lives.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // The object goes at the frame's end.
        public static void Destroy(Object obj)
        {
            // Destroying a component here dooms its whole GameObject, unlike Unity, which removes
            // only that component.
            Host.doomed.Add(obj as GameObject ?? ((Component)obj).gameObject);
        }

        // Copies the object with its children and components into the scene, then wakes the copy.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Host.Copy(original as GameObject ?? ((Component)(object)original).gameObject, map);
            Host.Remap(map);
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Wake(copy);
            return (T)map[original];
        }

        internal Object Clone()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++count;
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new();
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        // A new object is a root of the scene; with RectTransform among the types it is a UI object.
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.roots.Add(transform);
            foreach (Type type in types.Where(t => t != typeof(RectTransform)))
            {
                Attach((Component)Activator.CreateInstance(type));
            }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : Host.roots.Contains(transform));

        public static GameObject Find(string name) => Host.Live<Transform>().FirstOrDefault(t => t.gameObject.name == name)?.gameObject;

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public bool CompareTag(string tag) => this.tag == tag;

        // Activation wakes the objects that become active; deactivation stops their coroutines.
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Host.Wake(this);
            }
            Host.Sweep();
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;

        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            Host.Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Host.coroutines.ForEach(c => c.stopped |= c.owner == this);
        }
    }
    #endregion

    #region Transform
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        float localAngle;

        // Keeps the local values; the object moves from the scene's roots or its old parent.
        public Transform parent
        {
            get => parentTransform;
            // This keeps the local values, unlike Unity, whose parent setter keeps the world
            // position.
            set
            {
                (parentTransform?.children ?? Host.roots).Remove(this);
                parentTransform = value;
                (value?.children ?? Host.roots).Add(this);
            }
        }

        float angle => (parentTransform?.angle ?? 0) + localAngle;
        Vector3 lossyScale => parentTransform == null ? localScale : Scale(parentTransform.lossyScale, localScale, (a, b) => a * b);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Rotate(Scale(localPosition, parentTransform.lossyScale, (a, b) => a * b), parentTransform.angle);
            set => localPosition = parentTransform == null ? value : Scale(Rotate(value - parentTransform.position, -parentTransform.angle), parentTransform.lossyScale, (a, b) => b == 0 ? 0 : a / b);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.angle - (parentTransform?.angle ?? 0);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // A direct child, inactive ones too.
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        // Moves along the object's own axes.
        public void Translate(float x, float y, float z)
        {
            position = position + Rotate(new Vector3(x, y, z), angle);
        }

        public void SetAsLastSibling()
        {
            List<Transform> siblings = parentTransform?.children ?? Host.roots;
            siblings.Remove(this);
            siblings.Add(this);
        }

        internal Vector3 BoxSize(Vector2 box) => Scale(new Vector3(box.x, box.y, 0), lossyScale, (a, b) => Math.Abs(a * b));

        static Vector3 Scale(Vector3 a, Vector3 b, Func<float, float, float> op) => new Vector3(op(a.x, b.x), op(a.y, b.y), op(a.z, b.z));

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }
    #endregion

    #region Values
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public Vector2 normalized
        {
            get
            {
                float length = MathF.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : zero;
            }
        }

        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    }

    // Only a turn about z is kept (2D).
    public struct Quaternion
    {
        internal float angle;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };

        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;

        public static float Ceil(float f) => MathF.Ceiling(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random random = new();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.quit = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
    #endregion

    #region Input
    public enum KeyCode
    {
        None, A, D, E, R, S, W, Space, Tab, Escape, LeftShift, KeypadPlus, Alpha1, Alpha2, Alpha3, Mouse0, Mouse1
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new(), heldBefore = new();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // -1, 0 or 1 from A/D or S/W.
        public static float GetAxisRaw(string axis) => axis == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);

        /// <summary>
        /// Only W, A, S and D feed the axes here; Unity's default axes read the arrow keys too.
        /// </summary>
        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
    }
    #endregion

    #region Components
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1280, pixelHeight = 720;

        /// <summary>
        /// The tag is ignored here, unlike Unity's Camera.main, which takes only an enabled camera
        /// tagged "MainCamera".
        /// </summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault();

        // Orthographic: the screen's middle pixel lies over the camera.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - pixelWidth / 2f) * unit, p.y + (screen.y - pixelHeight / 2f) * unit, p.z + screen.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    // Plays nothing.
    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }
    #endregion

    #region Coroutines
    // Yielded, it resumes the coroutine next frame.
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal int frame;
        internal double due;
    }
    #endregion
}
