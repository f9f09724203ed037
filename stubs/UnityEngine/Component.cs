// Stand-in for Unity's Component, Behaviour and MonoBehaviour: parts of a GameObject; a
// MonoBehaviour gets its messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) from
// the engine stand-in's loop, and runs coroutines there.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        internal virtual void ResetForCopy()
        {
            destroyed = false;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return gameObject.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Engine.ComponentDestroyed(this);
            base.DestroyNow();
            if (gameObject != null)
            {
                gameObject.Detach(this);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (this is MonoBehaviour && gameObject.activeInHierarchy)
                {
                    Engine.EnabledChanged((MonoBehaviour)this, value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override void ResetForCopy()
        {
            base.ResetForCopy();
            awoken = false;
            started = false;
        }

        /// <summary>
        /// Nothing checks the object's active state here; Unity refuses to start a coroutine on an
        /// inactive GameObject and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>Starts the named IEnumerator method of this behaviour; the value is its one argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }
}
