// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): just what the game's scripts call, run by the frame loop
// in Engine.cs. Rotation is about z only, as in a 2D UI.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// Plain reference equality here; Unity's Equals uses the same null-aware comparison as ==,
        /// so there a destroyed object equals null.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal readonly bool m_IsAsset;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_IsAsset = Engine.BuildingAssets;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return !m_Destroyed && !m_IsAsset && ActiveChain(); }
        }

        internal bool ActiveChain()
        {
            return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.ActiveChain());
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActivationChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            return null;
        }

        /// <summary>The components of this object and its children, this object's first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf)
                return;
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed)
                    found.Add(t);
            foreach (Transform child in m_Transform.m_Children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed && Engine.Call(c, methodName, value))
                    received = true;
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
        }

        /// <summary>The first active object with that name; "A/B" names B below A.</summary>
        public static GameObject Find(string name)
        {
            return Engine.Find(name);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_GameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Engine.StartCoroutine(this, Engine.CallForResult(this, methodName, value) as IEnumerator, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        float m_LocalAngle;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, m_LocalAngle); }
            set { m_LocalAngle = value.z; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            // Only position and angle are carried over: localScale stays as it was, so the world
            // scale follows the new parent, whereas Unity's SetParent also adjusts localScale to
            // keep the world scale.
            Vector3 pos = position;
            float angle = WorldAngle;
            bool was = gameObject.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = newParent;
            if (newParent != null)
                newParent.m_Children.Add(this);
            position = pos;
            m_LocalAngle = angle - (m_Parent != null ? m_Parent.WorldAngle : 0);
            Engine.ActivationChanged(gameObject, was);
        }

        internal void Detach()
        {
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = null;
        }

        float WorldAngle
        {
            get { return m_LocalAngle + (m_Parent != null ? m_Parent.WorldAngle : 0); }
        }

        Vector3 WorldScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.WorldScale, localScale); }
        }

        /// <summary>World position: the parent's, plus its rotation of (its scale × localPosition).</summary>
        public Vector3 position
        {
            get
            {
                if (m_Parent == null)
                    return localPosition;
                return m_Parent.position + RotateZ(Vector3.Scale(m_Parent.WorldScale, localPosition), m_Parent.WorldAngle);
            }
            set
            {
                if (m_Parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 v = RotateZ(value - m_Parent.position, -m_Parent.WorldAngle);
                Vector3 s = m_Parent.WorldScale;
                localPosition = new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        static Vector3 RotateZ(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_LocalAngle += eulerAngles.z;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal float m_ResumeAt;
        internal bool m_Done;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }
}
