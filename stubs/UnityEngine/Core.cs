// Stand-in for the Unity engine, not Unity itself: objects, components, behaviours and transforms,
// with only the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Only a null reference counts as false here, and no == is defined, so a destroyed object
        /// still counts as present, unlike Unity, where destroyed objects compare as null.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null);
        }

        /// <summary>
        /// Clones the object with its components and children; the clone wakes at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.CloneTree(null);
            copy.name = original.name + "(Clone)";
            Host.WakeTree(copy);
            return copy;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isActiveSelf = true;
        internal bool destroyed;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.owner = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => isActiveSelf;

        public bool activeInHierarchy => !destroyed && isActiveSelf
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (isActiveSelf == value) return;
            List<GameObject> tree = Tree();
            List<bool> before = tree.ConvertAll(o => o.activeInHierarchy);
            isActiveSelf = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] != tree[i].activeInHierarchy)
                {
                    Host.ActivationChanged(tree[i]);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.owner = this;
            components.Add(component);
            Host.components.Add(component);
            if (component is Behaviour behaviour && !Host.building && activeInHierarchy)
            {
                Host.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default;
        }

        /// <summary>
        /// Inactive objects are searched too in this stub, unlike Unity's default, which returns
        /// components only from active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            // The walk is breadth-first, so GetComponentInChildren can return a different first
            // match than Unity, which searches depth-first.
            foreach (GameObject o in Tree())
            {
                if (o != this && !o.activeInHierarchy) continue;
                foreach (Component c in o.components)
                {
                    if (c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            // Only whole names are compared here, unlike Unity, which treats a name containing '/'
            // as a path.
            return Host.objects.Find(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }

        /// <summary>
        /// This object and every descendant, parents before children.
        /// </summary>
        internal List<GameObject> Tree()
        {
            List<GameObject> tree = new List<GameObject> { this };
            for (int i = 0; i < tree.Count; i++)
            {
                foreach (Transform child in tree[i].transform.children)
                {
                    tree.Add(child.gameObject);
                }
            }
            return tree;
        }

        internal GameObject CloneTree(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, isActiveSelf = isActiveSelf };
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component clone = c.CloneFor(copy);
                copy.components.Add(clone);
                Host.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return owner.tag == tag;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = owner.GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        internal virtual Component CloneFor(GameObject copy)
        {
            Component clone = (Component)MemberwiseClone();
            clone.owner = copy;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        internal override Component CloneFor(GameObject copy)
        {
            Behaviour clone = (Behaviour)base.CloneFor(copy);
            clone.awoken = false;
            clone.started = false;
            return clone;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo method = Host.FindMethod(GetType(), methodName);
            return Host.StartCoroutine(this, (IEnumerator)method.Invoke(this, null));
        }
    }

    public sealed class Coroutine
    {
    }

    /// <summary>
    /// Position and scale only: no rotation. A child's world position is its parent's position plus
    /// the parent's lossy scale times its local position.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get
            {
                return parentTransform == null ? localPosition
                    : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            }
            set
            {
                localPosition = parentTransform == null ? value
                    : Divide(value - parentTransform.position, parentTransform.lossyScale);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        /// <summary>
        /// Keeps the world position and scale, as Unity's default does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            position = worldPosition;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == parent) return true;
            }
            return false;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
