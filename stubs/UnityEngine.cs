// Stand-in for the Unity engine: the members of UnityEngine that the scripts in src/ call, plus
// what the host needs to build a scene. Nothing is drawn; objects live in Engine.Objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Quaternion = System.Numerics.Quaternion;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones original with its children and components, at the scene's root. References that
        /// point inside the cloned hierarchy are pointed at the clone's own parts.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Transform || !(pair.Key is Component))
                {
                    continue;
                }
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied, private and unserialized ones too, while
                    // Unity's Instantiate copies only serialized fields.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        if (value is Object o && map.TryGetValue(o, out Object inside))
                        {
                            value = inside;
                        }
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            clone.transform.localPosition = original.transform.position;
            clone.transform.localRotation = original.transform.rotation;
            Engine.Wake(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag };
            clone.activeSelf = original.activeSelf;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType());
                    copy.gameObject = clone;
                    clone.components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.Attach(clone.transform);
            }
            return clone;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are destroyed here; a component passed in is ignored, while Unity
            // removes that component.
            if (obj is GameObject go)
            {
                Engine.Doom(go);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // A component passed in is ignored here, while Unity keeps that component's
            // GameObject.
            if (obj is GameObject go)
            {
                go.kept = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Unlike Unity, neither OnEnable nor OnDisable is sent.
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Active objects only.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any string works as a tag here, and one on no object gives null, while Unity throws
            // for a tag not defined.
            return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awake, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        const float Deg = MathF.PI / 180;

        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Identity;

        /// <summary>Setting it keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
                Engine.Wake(gameObject);
            }
        }

        public Vector3 position
        {
            // There is no scale here: world position is the parent's position plus the rotated
            // local position, while Unity also applies the parent's scale.
            get { return parent == null ? localPosition : parent.position + localPosition.Rotated(parent.rotation); }
            set { localPosition = parent == null ? value : (value - parent.position).Rotated(Quaternion.Inverse(parent.rotation)); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 up
        {
            get { return new Vector3(0, 1, 0).Rotated(rotation); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Turns about the local axes, z then x then y, in degrees.</summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation *= Quaternion.CreateFromYawPitchRoll(eulers.y * Deg, eulers.x * Deg, eulers.z * Deg);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(
                System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(axis.x, axis.y, axis.z)),
                angle * Deg
            );
            position = point + (position - point).Rotated(q);
            rotation = q * rotation;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        internal Vector3 Rotated(Quaternion q)
        {
            System.Numerics.Vector3 v = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(x, y, z), q);
            return new Vector3(v.X, v.Y, v.Z);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
        }
    }

    public static class Time
    {
        /// <summary>Fixed: every frame is 1/60 s.</summary>
        public static float deltaTime
        {
            get { return 1f / 60; }
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            // Only the int overload exists here; Unity also has a float overload, whose maximum is
            // included.
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)MathF.Floor(f);
        }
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
        /// <summary>The folder in the environment variable PERSISTENT_DATA_PATH, else one in the
        /// user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarChase");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening URL: " + url);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Component
    {
        public bool playOnAwake;

        /// <summary>
        /// With no clip to finish, isPlaying stays true after Play until Stop, while Unity's turns
        /// false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>Every flag set so far, for the host to show.</summary>
        public IReadOnlyDictionary<string, bool> flags
        {
            get { return bools; }
        }

        /// <summary>
        /// Any name is stored here, while Unity sets only parameters its controller defines.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    /// <summary>A name with blank placeholder art.</summary>
    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>Reads Resources/NAME.json beside the program into a new T's public fields.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file)
                ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true })
                : null;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class Header : Attribute
    {
        public Header(string header)
        {
        }
    }
}
