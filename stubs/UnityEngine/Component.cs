// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, enabled state).
// Awake/OnEnable/Start/Update/OnDisable/OnDestroy are called by EngineLoop through reflection.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Components reach their object's lookups through the go field, Behaviour reports each change
    /// of enabled to the engine loop, and MonoBehaviour hands its coroutines to that loop.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;
        /// <summary>OnEnable を呼び、OnDisable をまだ呼んでいない状態</summary>
        internal bool enableCalled;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                EngineLoop.BehaviourEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => !destroyed && enabledFlag && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            if (!EngineLoop.HasMessage(this, methodName))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return EngineLoop.Send(this, methodName) is IEnumerator routine ? StartCoroutine(routine) : null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) EngineLoop.StopCoroutine(routine);
        }

    }
}
