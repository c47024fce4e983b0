// Stand-in for the Unity engine's GameObject, components and frame loop: no engine here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>Set while Instantiate builds a copy, so no lifecycle message runs half-way.</summary>
        internal static bool s_bBuilding = false;

        internal readonly List<Component> m_liComponents = new List<Component>();
        private bool m_bActiveSelf = true;

        public GameObject(string _strName)
        {
            this.name = _strName;
            // Every object gets a RectTransform, where Unity gives a plain Transform unless a
            // RectTransform is asked for.
            this.transform = (Transform)this.Attach(new RectTransform());
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => this.m_bActiveSelf;
        public bool activeInHierarchy => this.m_bActiveSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool _bValue)
        {
            if (this.m_bActiveSelf == _bValue)
                return;

            this.m_bActiveSelf = _bValue;
            this.RefreshTree();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)this.Attach(new T());
            this.RefreshTree();
            return component;
        }

        public T GetComponent<T>() => this.m_liComponents.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => this.m_liComponents.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool _bIncludeInactive = false)
        {
            if (!_bIncludeInactive && !this.activeInHierarchy)
                return default;

            T component = this.GetComponent<T>();
            foreach (Transform child in this.transform.m_liChildren)
                if (component == null)
                    component = child.gameObject.GetComponentInChildren<T>(_bIncludeInactive);
            return component;
        }

        internal Component Attach(Component _component)
        {
            _component.gameObject = this;
            this.m_liComponents.Add(_component);
            if (_component is MonoBehaviour behaviour)
                MonoBehaviour.s_liBehaviours.Add(behaviour);
            return _component;
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable where the active state changed, children before their
        /// parents, so a tool has woken before the screen above it sets it up.
        /// </summary>
        internal void RefreshTree()
        {
            if (s_bBuilding)
                return;

            foreach (Transform child in this.transform.m_liChildren.ToArray())
                child.gameObject.RefreshTree();
            foreach (MonoBehaviour behaviour in this.m_liComponents.OfType<MonoBehaviour>().ToArray())
                behaviour.Refresh();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool _bIncludeInactive = false) => this.gameObject.GetComponentInChildren<T>(_bIncludeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => this.m_Enabled;
            set { this.m_Enabled = value; (this as MonoBehaviour)?.Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> s_liBehaviours = new List<MonoBehaviour>();

        private bool m_bAwoken, m_bEnabledSent, m_bStarted;

        internal bool bLive => this.gameObject.activeInHierarchy && this.enabled;

        internal void Refresh()
        {
            if (!this.m_bAwoken && this.gameObject.activeInHierarchy)
            {
                this.m_bAwoken = true;
                this.Send("Awake");
            }

            if (this.m_bEnabledSent != this.bLive && this.m_bAwoken)
            {
                this.m_bEnabledSent = this.bLive;
                this.Send(this.m_bEnabledSent ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>One frame: Start for every live behaviour that has not started, then Update.</summary>
        internal static void RunFrame()
        {
            MonoBehaviour[] arBehaviours = s_liBehaviours.ToArray();
            foreach (MonoBehaviour behaviour in arBehaviours)
            {
                if (behaviour.bLive && !behaviour.m_bStarted)
                {
                    behaviour.m_bStarted = true;
                    behaviour.Send("Start");
                }
            }

            foreach (MonoBehaviour behaviour in arBehaviours)
                if (behaviour.bLive && behaviour.m_bStarted)
                    behaviour.Send("Update");
        }

        private void Send(string _strMessage)
        {
            for (Type type = this.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(_strMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    // A Start that returns IEnumerator is only created, not run, unlike Unity,
                    // which runs it as a coroutine.
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_liChildren = new List<Transform>();

        [SerializeField] private Vector3 m_v3Position, m_v3LocalEulerAngles;

        public Transform parent { get; private set; }
        public int childCount => this.m_liChildren.Count;
        public Transform GetChild(int _iIndex) => this.m_liChildren[_iIndex];

        /// <summary>
        /// position is stored as given, not composed with parents, and localEulerAngles is kept
        /// apart from it, unlike Unity's hierarchical transforms.
        /// </summary>
        public Vector3 position { get => this.m_v3Position; set => this.m_v3Position = value; }
        public Vector3 localEulerAngles { get => this.m_v3LocalEulerAngles; set => this.m_v3LocalEulerAngles = value; }

        public void SetParent(Transform _parent)
        {
            this.parent?.m_liChildren.Remove(this);
            this.parent = _parent;
            _parent?.m_liChildren.Add(this);
            this.gameObject.RefreshTree();
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_v2AnchoredPosition, m_v2SizeDelta;

        public Vector2 anchoredPosition { get => this.m_v2AnchoredPosition; set => this.m_v2AnchoredPosition = value; }
        public Vector2 sizeDelta { get => this.m_v2SizeDelta; set => this.m_v2SizeDelta = value; }
    }

    public static class Time
    {
        public static int frameCount { get; private set; }

        /// <summary>What a platform dialog answers once the frame that opened it is over.</summary>
        internal static Action s_onEndOfFrame = null;

        /// <summary>The host's call: runs one frame.</summary>
        public static void RunFrame()
        {
            frameCount++;
            MonoBehaviour.RunFrame();

            Action onEndOfFrame = s_onEndOfFrame;
            s_onEndOfFrame = null;
            onEndOfFrame?.Invoke();
        }
    }
}
