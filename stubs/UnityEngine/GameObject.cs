// Stand-in for Unity's GameObject: a named holder of components in a transform hierarchy. Every
// GameObject made lives in the one loaded scene until it is destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> all = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            all.Add(this);
            // Every object gets a RectTransform here, even outside a UI, while Unity gives a new
            // GameObject a plain Transform.
            Transform t = new RectTransform();
            Attach(t);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal static GameObject[] All
        {
            get { return all.ToArray(); }
        }

        public string tag { get; set; }
        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object reads as inactive here, while in Unity reading a property of
                // a destroyed GameObject throws a MissingReferenceException.
                if (destroyed || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                Engine.HierarchyActivationChanged(this, isActive);
            }
        }

        internal IEnumerable<Component> OwnComponents
        {
            get { return components.ToArray(); }
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform)
            {
                transform = (Transform)c;
            }
        }

        internal void Detach(Component c)
        {
            components.Remove(c);
        }

        /// <summary>Adds the components its [RequireComponent] names first, as Unity does.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null)
                {
                    AddComponent(required.type);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            // The component's name is copied once, so renaming the GameObject later leaves its
            // components with the old name; in Unity a component's name is always its GameObject's
            // name.
            c.name = name;
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        internal Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component own = GetComponent(type);
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform.Children)
            {
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
        }

        /// <summary>An active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in all)
            {
                if (go.activeInHierarchy && (go.name == name || go.transform.Path.EndsWith("/" + name.TrimStart('/'))))
                {
                    return go;
                }
            }
            return null;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name + (parent == null ? "(Clone)" : string.Empty));
            copy.tag = tag;
            copy.activeSelfValue = activeSelfValue;
            copy.transform.CopyFrom(transform);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                // MemberwiseClone shares every reference field (lists, arrays, objects) between
                // original and clone and copies private fields too, whereas Unity's Instantiate
                // deep-copies serialized fields and gives non-serialized ones their initial
                // values.
                Component clone = (Component)c.ShallowCopy();
                clone.ResetForCopy();
                copy.Attach(clone);
                Engine.ComponentAdded(clone);
            }
            foreach (Transform child in transform.Children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                SetActive(false);
            }
            foreach (Transform child in transform.Children)
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToArray())
            {
                c.DestroyNow();
            }
            transform.SetParent(null);
            base.DestroyNow();
            all.Remove(this);
        }

        /// <summary>What a scene change does: every object not kept with DontDestroyOnLoad goes.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    go.DestroyNow();
                }
            }
        }
    }
}
