// Stand-in for the Unity engine's player loop (stand-in only; Unity has no such class): the
// lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, destruction at the end of the frame, Instantiate, and the fixed-step frame loop.
// As in Unity, an exception thrown by a script is printed and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The fixed length of one frame.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Set by Application.Quit; the example's loop ends on it.</summary>
        public static bool QuitRequested;

        internal static bool BuildingAssets;
        static bool s_Silent;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Tuple<MonoBehaviour, string, float>> s_Invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> s_Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Steps one frame: starts, updates, coroutines, invokes, late updates, destruction.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    // A Start declared as an IEnumerator only has its iterator built here, so none
                    // of its body runs. Unity runs such a Start as a coroutine.
                    Call(mb, "Start", null);
                }
            }
            ForEachRunning("Update");

            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed)
                    s_Coroutines.Remove(co);
                else if (Time.time >= co.m_ResumeAt - 0.0001f)
                    Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);

            foreach (var inv in s_Invokes.ToArray())
            {
                if (Time.time >= inv.Item3 - 0.0001f)
                {
                    s_Invokes.Remove(inv);
                    if (!inv.Item1.m_Destroyed)
                        Call(inv.Item1, inv.Item2, null);
                }
            }
            ForEachRunning("LateUpdate");

            foreach (Object o in s_ToDestroy.ToArray())
                DestroyNow(o);
            s_ToDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that many seconds (stopping early when the game quits).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        /// <summary>Destroys every object and clears the loop, the clock and the registered prefabs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_ToDestroy.Clear();
            Resources.Clear();
            Time.time = 0;
            QuitRequested = false;
        }

        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    Call(mb, message, null);
        }

        internal static void Register(GameObject go)
        {
            if (!go.m_IsAsset)
                s_Objects.Add(go);
        }

        internal static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in s_Objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0)
                    return go;
            }
            return null;
        }

        internal static T FindFirst<T>() where T : Component
        {
            foreach (GameObject go in s_Objects)
                if (go.activeInHierarchy && go.GetComponent<T>() != null)
                    return go.GetComponent<T>();
            return null;
        }

        // ---- lifecycle

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.m_IsAsset || s_Silent)
                return;
            s_Behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled)
                return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_Awoken || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Wake(mb);
            else
                Sleep(mb);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || wasActive == go.activeInHierarchy)
                return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!s_Behaviours.Contains(mb))
                    continue;
                if (wasActive)
                {
                    Sleep(mb);
                    s_Coroutines.ForEach(c => c.m_Done |= c.m_Owner == mb);
                }
                else
                    Wake(mb);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !s_ToDestroy.Contains(obj))
                s_ToDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c is MonoBehaviour mb)
                    Retire(mb);
                if (c != null)
                    c.gameObject.m_Components.Remove(c);
                obj.m_Destroyed = true;
                return;
            }
            MonoBehaviour[] scripts = go.GetComponentsInChildren<MonoBehaviour>(true);
            if (go.activeInHierarchy)
                foreach (MonoBehaviour mb in scripts)
                    Sleep(mb);
            foreach (MonoBehaviour mb in scripts)
                Retire(mb);
            go.transform.Detach();
            MarkDestroyed(go);
        }

        static void Retire(MonoBehaviour mb)
        {
            Sleep(mb);
            if (mb.m_Awoken && !mb.m_Destroyed)
                Call(mb, "OnDestroy", null);
            mb.m_Destroyed = true;
            s_Behaviours.Remove(mb);
            s_Invokes.RemoveAll(i => i.Item1 == (object)mb);
            s_Coroutines.ForEach(c => c.m_Done |= c.m_Owner == (object)mb);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (Component c in go.m_Components)
                c.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children)
                MarkDestroyed(child.gameObject);
        }

        // ---- messages, invokes and coroutines

        static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls the named method (with the value if it takes one); false if it has none.</summary>
        internal static bool Call(object target, string name, object value)
        {
            if (FindMethod(target.GetType(), name) == null)
                return false;
            CallForResult(target, name, value);
            return true;
        }

        internal static object CallForResult(object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
                return null;
            try
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 0)
                    return m.Invoke(target, null);
                Type type = parameters[0].ParameterType;
                if (value != null && !type.IsInstanceOfType(value) && value is IConvertible)
                    value = type.IsEnum ? Enum.Parse(type, value.ToString(), true) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                return m.Invoke(target, new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay)
        {
            s_Invokes.Add(Tuple.Create(mb, name, Time.time + delay));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            if (routine == null)
                return co;
            Advance(co);
            if (!co.m_Done)
                s_Coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == (object)owner && co.m_Name == name)
                    co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.m_Routine.MoveNext())
                {
                    co.m_Done = true;
                    return;
                }
                WaitForSeconds wait = co.m_Routine.Current as WaitForSeconds;
                // Any yielded value other than WaitForSeconds waits a single frame here, including
                // a nested coroutine or IEnumerator. Unity instead waits for a nested coroutine to
                // finish.
                co.m_ResumeAt = wait != null ? Time.time + wait.m_Seconds : 0;
            }
            catch (Exception e)
            {
                co.m_Done = true;
                Debug.LogException(e);
            }
        }

        // ---- Instantiate

        /// <summary>
        /// A copy of the hierarchy: each component made anew (field initialisers run), with the
        /// original's public (and [SerializeField]) fields copied, delegates left out, and references
        /// to objects inside the copied hierarchy pointed at their copies.
        /// </summary>
        internal static Object Clone(Object original)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null)
                return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool silent = s_Silent;
            s_Silent = true;
            GameObject copy;
            try
            {
                copy = CopyObject(source, map);
            }
            finally
            {
                s_Silent = silent;
            }
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            copy.name = source.name + "(Clone)";
            if (!copy.m_IsAsset)
                s_Behaviours.AddRange(copy.GetComponentsInChildren<MonoBehaviour>(true));
            if (copy.activeInHierarchy)
                foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>())
                    Wake(mb);
            return comp != null ? map[comp] : copy;
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localScale = st.localScale;
            ct.localEulerAngles = st.localEulerAngles;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component cc = copy.AddComponent(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map);
                ct.m_Children.Add(childCopy.transform);
                childCopy.transform.m_Parent = ct;
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    object value;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out value))
                        f.SetValue(to, value);
                }
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A null field whose type is a [Serializable] class stays null in the copy, whereas
            // Unity's serializer gives such a field a new instance.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
                return true;
            if (value is Object o)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                    copy = mapped;
                return true;
            }
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array arr = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (CopyValue(array.GetValue(i), element, map, out item))
                        arr.SetValue(item, i);
                }
                copy = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object itemCopy;
                    if (CopyValue(item, element, map, out itemCopy))
                        list.Add(itemCopy);
                }
                copy = list;
                return true;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, value.GetType(), map);
                return true;
            }
            return false;
        }
    }
}
