// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): lookups, enabled, coroutines, Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject { get { return _go; } internal set { _go = value; } }
        public Transform transform { get { return _go.transform; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }
        /// <summary>
        /// Any string is compared here, whereas Unity reports an error for a tag not defined in the
        /// project; the tag setter above likewise accepts any string, where Unity rejects an
        /// undefined tag.
        /// </summary>
        public bool CompareTag(string t) { return _go.tag == t; }

        /// <summary>Called after AddComponent and after Instantiate's copy, for engine components' own init.</summary>
        internal virtual void OnCreated() { }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { _go.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _go.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && _go.activeInHierarchy)
                    Host.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Host.FindMethod(GetType(), methodName, true);
            return Host.StartRoutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        }
        public void StopCoroutine(Coroutine routine) { Host.StopRoutines(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Host.StopRoutines(c => c.routine == routine); }
        public void StopCoroutine(string methodName) { Host.StopRoutines(c => c.owner == this && c.method == methodName); }
        public void StopAllCoroutines() { Host.StopRoutines(c => c.owner == this); }

        /// <summary>Calls the method after time seconds of scaled time (from the frame loop, even when disabled); on a destroyed behaviour it throws, as the engine does.</summary>
        public void Invoke(string methodName, float time)
        {
            if (destroyed) throw new NullReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            Host.invokes.Add(new Host.Inv { b = this, name = methodName, at = Time.time + time });
        }
        /// <summary>
        /// Unlike Invoke above, and unlike Unity, this does not throw on a destroyed behaviour.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Inv { b = this, name = methodName, at = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.b == this); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.b == this && i.name == methodName); }
    }
}
