// Stand-in for Unity: the scene's objects, their components, and the player loop that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject clone = original.CopyTree();
            clone.transform.SetParent(parent, false);
            clone.Wake();
            return clone;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.CopyTree();
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.Wake();
            return clone;
        }

        /// <summary>
        /// Objects are marked destroyed and removed from the scene at once, and no OnDisable or
        /// OnDestroy is sent; Unity waits until the end of the frame to destroy and sends those
        /// messages.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null)
                return;
            obj.transform.SetParent(null, false);
            foreach (GameObject gameObject in obj.Tree())
            {
                gameObject.destroyed = true;
                GameObject.All.Remove(gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        // Every object of the scene, in the order they were made
        public static readonly List<GameObject> All = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public string name;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            All.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        internal bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            // Activation sends only Awake, to behaviours not yet woken, and deactivation only
            // stops coroutines; Unity also sends OnEnable and OnDisable.
            if (value)
                Wake();
            else
                foreach (MonoBehaviour behaviour in Tree().SelectMany(o => o.components).OfType<MonoBehaviour>())
                    behaviour.StopAllCoroutines();
        }

        // A RectTransform takes the place of the plain Transform of a new object
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            // The new component gets no Awake until the next Wake or Step, unlike Unity, which
            // wakes it at once on an active object.
            return Attach(component);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too, unlike Unity's overload without includeInactive,
        /// which skips them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class => Tree().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

        internal IEnumerable<MonoBehaviour> ActiveBehaviours() => activeInHierarchy ? components.OfType<MonoBehaviour>() : Enumerable.Empty<MonoBehaviour>();

        // Awake on each behaviour that is active now and has not woken yet
        internal void Wake()
        {
            foreach (MonoBehaviour behaviour in Tree().SelectMany(o => o.ActiveBehaviours()).ToList())
                behaviour.Awaken();
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // A copy of the object, its components with their values, and its children
        internal GameObject CopyTree()
        {
            // The clone keeps the original's name, while Unity adds "(Clone)" to it.
            var clone = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            clone.components.Clear();
            foreach (Component component in components)
                clone.Attach(component.Copy());
            clone.transform = clone.GetComponent<Transform>();
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree().transform.SetParent(clone.transform, false);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        internal void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            // Only world position and rotation are kept; Unity also changes localScale so the
            // world scale stays the same.
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.LossyScale, localPosition);
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 scale = parentTransform.LossyScale;
                localPosition = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        internal Vector3 LossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.LossyScale, localScale);

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 forward
        {
            get => rotation * new Vector3(0, 0, 1);
            set => rotation = Quaternion.LookRotation(value, Vector3.up);
        }

        public Vector3 up => rotation * Vector3.up;

        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        private static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        internal override Component Copy()
        {
            var copy = (Transform)base.Copy();
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class WaitForEndOfFrame
    {
    }

    public class MonoBehaviour : Component
    {
        private List<IEnumerator> coroutines = new List<IEnumerator>();
        private bool awoken;
        private bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return;
            }
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        internal void Awaken()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
        }

        internal void Begin()
        {
            if (!started)
            {
                started = true;
                Send("Start");
            }
        }

        // Each coroutine goes on to its next yield
        internal void StepCoroutines()
        {
            foreach (IEnumerator routine in coroutines.ToList())
            {
                bool running = false;
                if (coroutines.Contains(routine))
                    PlayerLoop.Run(() => running = routine.MoveNext());
                if (!running)
                    coroutines.Remove(routine);
            }
        }

        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
                PlayerLoop.Run(() => method.Invoke(this, null));
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.coroutines = new List<IEnumerator>();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    // Runs the scene one frame at a time, as Unity's player loop does
    public static class PlayerLoop
    {
        public static void Step()
        {
            Each(b => b.Awaken());
            Each(b => b.Begin());
            // FixedUpdate runs once per Step, while Unity runs it zero or more times per frame at
            // a fixed timestep; this loop also sends no LateUpdate.
            Each(b => b.Send("FixedUpdate"));
            Each(b => b.Send("Update"));
            Each(b => b.StepCoroutines());
            Input.EndFrame();
        }

        private static void Each(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour behaviour in GameObject.All.SelectMany(o => o.ActiveBehaviours()).ToList())
                if (behaviour.gameObject.activeInHierarchy)
                    action(behaviour);
        }

        // An exception that a script throws is logged with its stack, and the loop goes on
        public static void Run(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }
    }
}
