// Stand-in for Unity's scene objects: Object, GameObject, Component, Transform, RectTransform and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies a GameObject with its children and components, and wakes the copy as a new object.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here: passing a component makes the cast throw,
            // whereas Unity copies that component's GameObject and returns the copied component.
            // The copy also keeps the original's name, where Unity appends "(Clone)".
            GameObject copy = ((GameObject)original).Copy(null);
            Engine.Wake(copy, true);
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null))
            {
                go = ((Component)target).gameObject;
            }
            go.kept = true;
        }

        /// <summary>
        /// Destruction happens at once: right after the call the object compares equal to null and
        /// a destroyed component is gone from its GameObject. Unity instead waits until the end of
        /// the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (!ReferenceEquals(go, null))
            {
                go.DestroyNow();
            }
            else
            {
                Component c = (Component)obj;
                Engine.Disable(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// The first component of the type on an active object, in the order objects were made.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectOfType(typeof(T)) as T;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.Find(type, true);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Every component of the type, on active and inactive objects.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.Find(type, false);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        /// <summary>
        /// With RectTransform among the types, the object's transform is a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type t in types)
            {
                if (t != typeof(RectTransform))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Wakes (Awake, OnEnable) or disables (OnDisable) every behaviour whose activity this changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                if (value)
                {
                    Engine.Wake(this, true);
                }
                else
                {
                    Engine.Disable(this);
                }
            }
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

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (activeInHierarchy)
            {
                Engine.WakeComponent(c);
            }
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>
        /// Finds an active object by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole, so a path containing '/' matches only an object that
            // carries that exact name, whereas Unity walks the hierarchy along such a path.
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name, transform is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
            copy.active = active;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            for (int i = 1; i < components.Count; i++)
            {
                // Each component is a shallow copy, so a field that refers to another object in
                // the original hierarchy still refers to the original. Unity instead points such
                // references at the matching object in the copy.
                copy.Attach(components[i].Clone());
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void DestroyNow()
        {
            if (activeInHierarchy)
            {
                Engine.Disable(this);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.DestroyNow();
            }
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            transform.parent = null;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        /// <summary>
        /// A component is named after its GameObject.
        /// </summary>
        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool enabledNow;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Calls the named method of this behaviour once that much game time has passed.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = false;
            copy.enabledNow = false;
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private List<Transform> children = new List<Transform>();

        public Transform()
        {
            localPosition = Vector3.zero;
            localRotation = Quaternion.identity;
            localScale = Vector3.one;
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; }

        /// <summary>
        /// Changing the parent keeps the local values.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                // Local position, rotation and scale stay as they were, so the world pose moves
                // with the new parent, whereas assigning parent in Unity keeps the world pose.
                if (!ReferenceEquals(_parent, null))
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (!ReferenceEquals(value, null))
                {
                    value.children.Add(this);
                }
            }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            return ReferenceEquals(_parent, null) ? p : _parent.TransformPoint(p);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = ReferenceEquals(_parent, null) ? point : _parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        /// <summary>
        /// Turns about an axis given in local space.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        /// <summary>
        /// A direct child by name, active or not; null when there is none.
        /// </summary>
        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }
}
