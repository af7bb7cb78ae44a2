// Stand-in for the engine's GameObject (UnityEngine): components, activation, layer, tag, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, dontDestroy;
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Host.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!isPrefab && was != activeInHierarchy)
            {
                if (value) Host.Activate(this); else Host.Deactivate(this);
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (q != null && GetComponent(q) == null) AddComponent(q);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) ReplaceTransform(type);
                return transform;
            }
            var c = (Component)Cloner.New(type);
            c.gameObject = this;
            components.Add(c);
            Cloner.FillSerialized(c);
            c.OnCreated();
            if (c is MonoBehaviour mb && !isPrefab)
            {
                Host.behaviours.Add(mb);
                if (activeInHierarchy) Host.Wake(mb);
            }
            return c;
        }

        // Swaps the Transform for a subclass (RectTransform), keeping pose, parent and children.
        internal void ReplaceTransform(Type type)
        {
            Transform o = transform, n = (Transform)Cloner.New(type);
            n.gameObject = this;
            n.localPosition = o.localPosition;
            n.localRotation = o.localRotation;
            n.localScale = o.localScale;
            n.children.AddRange(o.children);
            foreach (Transform c in n.children) c._parent = n;
            if (o._parent != null) o._parent.children[o._parent.children.IndexOf(o)] = n;
            n._parent = o._parent;
            components[0] = n;
            o.destroyed = true;
            n.OnCreated();
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in components) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, r, includeInactive);
            return r.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> r, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t) r.Add(t);
            foreach (Transform ch in go.transform.children) Collect(ch.gameObject, r, inactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T x) return x;
            return default;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            // Receivers are called here even when this GameObject is inactive, whereas Unity does
            // not send messages to inactive objects.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Host.Call(mb, methodName, value, true)) got = true;
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
