// Stand-in for the Unity engine's objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), written from what the project calls: Unity's lifecycle, `== null`
// once destroyed, Instantiate, SendMessage and Invoke on the stand-in's clock (see Engine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Gives only the name in this stub, while Unity's ToString adds the type in brackets.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Copies the original's hierarchy into the scene as "name(Clone)": public fields are copied
        /// and those that point inside the hierarchy point at the copy; then the copy wakes.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Behaviour from)
                {
                    var to = (Behaviour)pair.Value;
                    to.enabled = from.enabled;
                    // Copies only public instance fields here, and skips delegates. Unity copies
                    // the serialized fields, which include private ones marked SerializeField.
                    foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                        object value = field.GetValue(from);
                        field.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                    }
                }
            }
            if (copy.activeInHierarchy) copy.SetLive(true);
            return original is GameObject ? copy : map[original];
        }

        /// <summary>Destroys a GameObject with its children, at once.</summary>
        public static void Destroy(Object obj)
        {
            // Destroys at once in this stub and accepts only a GameObject, so a component fails
            // the cast. Unity delays the destruction until the end of the frame and can also
            // destroy a single component.
            var gameObject = (GameObject)obj;
            if (gameObject.activeInHierarchy) gameObject.SetLive(false);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            gameObject.DestroyTree();
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).FirstOrDefault(c => c is not null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        private bool _active = true;

        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.loadingAsset;
            transform = (Transform)AddRaw(typeof(Transform));
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => _active;

        public bool activeInHierarchy => !asset && !destroyed && _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy) SetLive(!was);
        }

        public static GameObject Find(string name) => Engine.Find(name, false);

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.requiredType) is null) AddComponent(required.requiredType);
            }
            Component component = AddRaw(type);
            if (activeInHierarchy && component is Behaviour behaviour) behaviour.SetLive(true);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public void SendMessage(string methodName, object value = null) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Call(this, methodName, value == null ? new object[0] : new[] { value }, out _) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        internal Component AddRaw(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Wakes (Awake once, OnEnable) or disables the active part of this subtree.</summary>
        internal void SetLive(bool live)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour && !behaviour.destroyed) behaviour.SetLive(live);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject._active) child.gameObject.SetLive(live);
            }
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { _active = _active, tag = tag };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => c is not Transform))
            {
                map[component] = copy.AddRaw(component.GetType());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(map).transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Component component in components) component.Kill();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public Camera camera => GetComponent<Camera>();

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void Kill() => destroyed = true;

        /// <summary>What the stand-in's `show` prints of this component, or null.</summary>
        internal virtual string Describe() => null;
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awakened, started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                bool live = gameObject.activeInHierarchy && awakened;
                _enabled = value;
                if (live) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal void SetLive(bool live)
        {
            if (live && !awakened)
            {
                awakened = true;
                Engine.Call(this, "Awake");
            }
            if (_enabled && !destroyed) Engine.Call(this, live ? "OnEnable" : "OnDisable");
        }

        internal override void Kill()
        {
            if (awakened && !destroyed) Engine.Call(this, "OnDestroy");
            base.Kill();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 world = position;
                SetParentRaw(value);
                position = world;
            }
        }

        public Vector3 position
        {
            // Ignores rotation: the world position is the parent's position plus the local
            // position scaled by the parent's lossy scale. Unity also rotates it by the parents'
            // rotations.
            get => _parent is null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set
            {
                if (_parent is null) { localPosition = value; return; }
                Vector3 offset = value - _parent.position, scale = _parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        internal void SetParentRaw(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
        }
    }
}
