// Stand-in for the Unity engine (not Unity's code): objects, components, the transform hierarchy and
// the frame loop, written from what src/ calls. Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Copies a GameObject with its children and its components' serialized fields; references
        /// that point inside the original point at the copy's own parts.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var twins = new Dictionary<Object, Object>();
            // Only a GameObject original works here, because any other type fails this cast, while
            // Unity also clones a single component along with its object; the copy's scripts get
            // Awake at the next Engine.Frame, not during this call as in Unity.
            GameObject copy = CopyTree((GameObject)(Object)original, twins);
            foreach (var pair in twins.Where(pair => pair.Key is Component))
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, twins);
            }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> twins)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            twins[original] = copy;
            foreach (Component component in original.components)
            {
                Component twin = component is Transform ? copy.transform : copy.Add((Component)Activator.CreateInstance(component.GetType()));
                twins[component] = twin;
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                CopyTree(original.transform.GetChild(i).gameObject, twins).transform.parent = copy.transform;
            }
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> twins)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        object value = field.GetValue(source);
                        field.SetValue(target, value is Object part && twins.TryGetValue(part, out Object twin) ? twin : value);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the object and its children at the end of the frame in which t scaled seconds
        /// have passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // A component passed here fails this cast, while Unity would remove just that
            // component.
            var gameObject = (GameObject)obj;
            gameObject.destroyAt = Math.Min(gameObject.destroyAt, Time.time + t);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal float destroyAt = float.PositiveInfinity;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes; unlike Unity, no OnEnable or OnDisable reaches the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Add(new T());
        }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject FindWithTag(string tag)
        {
            // An undefined tag gives null here, as an unused one does, while Unity throws for a
            // tag that is not defined.
            return Engine.Live().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>
        /// Calls the method of that name, public or not, on every script of this object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A name no script defines is skipped silently, whereas Unity by default logs an error
            // when a message has no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>
        /// Setting the parent keeps the local position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Unity's parent setter keeps the world position instead and recomputes the local
                // values.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get => ToWorld(Vector3.zero);
            set => localPosition = parent == null ? value : parent.ToLocal(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        Vector3 ToWorld(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? inParent : parent.ToWorld(inParent);
        }

        Vector3 ToLocal(Vector3 world)
        {
            Vector3 inParent = parent == null ? world : parent.ToLocal(world);
            Vector3 unscaled = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(unscaled.x / localScale.x, unscaled.y / localScale.y, unscaled.z / localScale.z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
        readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public IEnumerator steps;
            public int frame;
            public float time;
        }

        /// <summary>
        /// Runs the routine up to its first yield now; the engine resumes it after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var started = new Routine { steps = routine };
            if (Step(started))
            {
                routines.Add(started);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(r => r.steps == routine);
        }

        internal void ResumeCoroutines()
        {
            foreach (Routine routine in routines.ToList())
            {
                if (Engine.frameCount >= routine.frame && Time.time >= routine.time && routines.Contains(routine) && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        bool Step(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            routine.frame = Engine.frameCount + 1;
            routine.time = routine.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            return true;
        }
    }

    /// <summary>
    /// What Unity's player loop does, driven by the start: one Frame call runs one frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Empties the scene and sets time, input and quit back to their start.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Input.Reset();
            Application.quitCalled = false;
        }

        /// <summary>
        /// Keeps the object and its children as an asset for Instantiate: out of the scene, so it
        /// neither runs nor is found.
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            for (int i = 0; i < prefab.transform.childCount; i++)
            {
                MakePrefab(prefab.transform.GetChild(i).gameObject);
            }
        }

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs once per frame with the frame's deltaTime rather than on Unity's
            // fixed timestep; bodies then just move by velocity times deltaTime, without Unity's
            // gravity or collisions, and LateUpdate is never called.
            Run("FixedUpdate");
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated))
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            Run("Update");
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                behaviour.ResumeCoroutines();
            }
            foreach (GameObject gameObject in objects.Where(o => Time.time >= o.destroyAt).ToList())
            {
                Remove(gameObject);
            }
            Input.EndFrame();
        }

        static void Run(string method)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                Call(behaviour, method);
            }
        }

        static void Remove(GameObject gameObject)
        {
            // Removal only drops objects from the scene list; unlike Unity, no OnDisable or
            // OnDestroy is called.
            objects.Remove(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Remove(gameObject.transform.GetChild(i).gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().ToList();

        internal static List<GameObject> Live() => objects.Where(o => o.activeInHierarchy).ToList();

        /// <summary>
        /// Calls a script's parameterless method by name, as Unity finds its private lifecycle
        /// methods; an exception is printed and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string name)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
