// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not rebuilt here)
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        [NonSerialized] internal bool blank;   // added by the stand-in to a blank object: holds data, gets no messages

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        public override string name { get => m_gameObject != null ? m_gameObject.name : base.name; set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);

        // After Instantiate copied the fields: give the copy its own containers.
        internal virtual void CopiedFrom(Component original) { }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        /// <summary>
        /// Setting this only stores the flag in this stub; in Unity, turning a MonoBehaviour on or
        /// off also calls its OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get => m_enabled; set => m_enabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, held, fill;
        [NonSerialized] internal System.Collections.Generic.List<Coroutine> routines = new System.Collections.Generic.List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Runtime.FindMessage(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? Runtime.DefaultOf(m.GetParameters()[0].ParameterType) };
            IEnumerator routine = null;
            Runtime.Guard(() => routine = (IEnumerator)m.Invoke(this, args));
            return routine == null ? null : Runtime.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(string methodName) => Runtime.StopCoroutines(this, c => c.method == methodName);
        public void StopAllCoroutines() => Runtime.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Runtime.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Runtime.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Runtime.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Runtime.IsInvoking(this, methodName);
        public bool IsInvoking() => Runtime.IsInvoking(this, null);
    }
}
