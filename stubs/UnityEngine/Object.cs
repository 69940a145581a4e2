// Stand-in for Unity's core object model (UnityEngine.CoreModule): Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject and Transform. Engine.cs runs their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects count as null once flagged destroyed, and game objects keep a component list whose
    /// first entry is their Transform. Engine is told to wake, sleep or destroy objects as they are
    /// created, activated or removed. Cloning copies the hierarchy first and then points each
    /// copied component's fields at the copy's own parts.
    /// </summary>
    public class Object
    {
        static int _nextId;
        internal int _id = ++_nextId;
        internal bool _destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && _destroyed;

        public override int GetHashCode() => _id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.DestroyAtFrameEnd(obj);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored here, unlike Unity, which gives the clone that
            // rotation.
            var clone = GameObject.Clone(original, null);
            clone.transform.position = position;
            Engine.Wake(clone);
            return clone;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var clone = GameObject.Clone(original, parent);
            Engine.Wake(clone);
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components).OfType<T>().FirstOrDefault();
        }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        bool _activeSelf = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            _components.Add(new Transform { _gameObject = this });
            Engine.Objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                Engine.Sleep(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type named by each RequireComponent is added here, while Unity also
            // adds its second and third types.
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component._gameObject = this;
            _components.Add(component);
            Engine.Wake(component);
            return component;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent(typeof(T));
                if (component != null)
                {
                    return (T)(object)component;
                }
            }
            return default;
        }

        /// <summary>
        /// A tag that no active object carries gives null here, unlike Unity, which throws when the
        /// tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                Engine.Send(behaviour, methodName, value);
            }
        }

        /// <summary>
        /// Copies original and its children with their components; fields that point into the
        /// copied hierarchy are pointed at the copy's own parts, lists and serializable classes are
        /// copied, anything else is shared.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(original, parent, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component component && !(component is Transform))
                {
                    CopyFields(component, component.GetType(), map);
                }
            }
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, _activeSelf = original._activeSelf };
            clone.transform._parent = parent;
            parent?._children.Add(clone.transform);
            clone.transform.localPosition = original.transform.localPosition;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (var component in original._components.Skip(1))
            {
                var copy = (Component)component.ShallowCopy();
                copy._gameObject = clone;
                copy._awoken = copy._started = false;
                clone._components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in original.transform._children)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        static void CopyFields(object target, Type type, Dictionary<object, object> map)
        {
            for (; type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                // Private and non-serialized fields are copied too, unlike Unity's Instantiate,
                // which copies only serialized fields.
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(target, Copy(field.GetValue(target), map));
                }
            }
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out var mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                map[value] = listCopy;
                foreach (var item in list)
                {
                    listCopy.Add(Copy(item, map));
                }
                return listCopy;
            }
            if (value is IDictionary)
            {
                return Activator.CreateInstance(type, value);
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly)
            {
                return value;
            }
            var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            map[value] = copy;
            CopyFields(copy, type, map);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;

        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag => _gameObject.tag;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (_awoken && _gameObject.activeInHierarchy)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => routine.Stop();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Transform parent { get => _parent; set => SetParent(value); }

        public Vector3 position
        {
            // World position is the sum of the local positions up the chain, so parents' rotation
            // and scale play no part here, unlike Unity.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            position = worldPosition;
        }
    }
}
