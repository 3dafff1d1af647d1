// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject). It holds values and runs the life cycle through UnityPlayer; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 13 }

    public class Object
    {
        internal bool m_bDestroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Built from the runtime's identity hash code, which two live objects can share, unlike
        /// Unity, where each instance ID is unique among loaded objects.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return (object)o == null || o.m_bDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
        public override int GetHashCode() { return GetInstanceID(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        protected virtual Object Clone() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
            Object copy = original.Clone();
            if (copy is GameObject) ((GameObject)copy).AwakeTree();
            return copy;
        }

        /// <summary>
        /// A copied Component gets no position or rotation here, since only a GameObject copy is
        /// moved, unlike Unity, which places the new object's transform at the given pose.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            GameObject go = copy as GameObject;
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return copy;
        }

        /// <summary>
        /// Destroys at once, as DestroyImmediate does, unlike Unity, which delays the destruction
        /// until after the current Update loop, so later code in the same frame still sees the
        /// object alive.
        /// </summary>
        public static void Destroy(Object obj) { DestroyImmediate(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject) ((GameObject)obj).DestroyTree();
            else if (obj is Component) ((Component)obj).DestroyComponent();
            else obj.m_bDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.m_bDontDestroy = true;
        }

        /// <summary>
        /// Also returns components on inactive objects, unlike Unity, which leaves out objects
        /// attached to inactive GameObjects.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in UnityPlayer.AllObjects())
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_bDontDestroy;
        internal bool m_bAwake;
        bool m_bActive = true;
        Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (live) { m_bAwake = true; UnityPlayer.Register(this); }
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return m_bActive && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        /// <summary>
        /// Turning an object on only awakes components not yet awoken, and turning it off calls
        /// nothing, unlike Unity, which sends OnDisable on deactivation and OnEnable on each
        /// reactivation to enabled scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_bActive == value) return;
            m_bActive = value;
            if (value && m_bAwake) AwakeTree();
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            c.name = name;
            m_components.Add(c);
            if (m_bAwake && activeInHierarchy) UnityPlayer.AwakeComponent(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components) if (c.GetType().Name == type && !c.m_bDestroyed) return c;
            return null;
        }
        public T GetComponentInChildren<T>() where T : class
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive) where T : class
        {
            if (!includeInactive && !m_bActive) return;
            foreach (Component c in m_components) if (c is T && !c.m_bDestroyed) list.Add(c as T);
            foreach (Transform child in m_transform.m_children) child.gameObject.Collect(list, includeInactive);
        }
        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components) if (c is T && !c.m_bDestroyed) list.Add(c as T);
            return list.ToArray();
        }

        /// <summary>
        /// A message that no script has a method for is silently dropped, unlike Unity, whose
        /// default option logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour && !c.m_bDestroyed) UnityPlayer.CallMethod(c, methodName, value);
        }
        public void BroadcastMessage(string methodName, object value)
        {
            SendMessage(methodName, value);
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.BroadcastMessage(methodName, value);
        }


        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
                GameObject root = Find(parts[0]);
                if (root == null) return null;
                Transform t = root.transform.Find(parts[1]);
                return t == null ? null : t.gameObject;
            }
            foreach (GameObject go in UnityPlayer.AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here (and an empty array from
        /// FindGameObjectsWithTag), since tags are free strings in this stub, unlike Unity, which
        /// throws for a tag missing from the tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in UnityPlayer.AllObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in UnityPlayer.AllObjects()) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }

        // A copy of the whole tree with copies of its components (not yet awake). References between
        // the copied objects point into the copy, as Unity's do.
        protected override Object Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(null, map);
            foreach (Object o in map.Values)
                if (o is MonoBehaviour) MonoBehaviour.Remap((MonoBehaviour)o, map);
            return copy;
        }
        GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(name, false);
            map[this] = go;
            go.tag = tag; go.layer = layer; go.m_bActive = m_bActive;
            go.m_components.Clear();
            foreach (Component c in m_components)
            {
                Component copy = (Component)c.CloneComponent();
                copy.m_gameObject = go;
                if (copy is Transform) { go.m_transform = (Transform)copy; go.m_transform.m_children = new List<Transform>(); go.m_transform.m_parent = null; }
                if (copy is MonoBehaviour) ((MonoBehaviour)copy).m_bStarted = false;
                copy.m_bAwoken = false;
                map[c] = copy;
                go.m_components.Add(copy);
            }
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (Transform child in m_transform.m_children) child.gameObject.CloneTree(go.transform, map);
            return go;
        }

        internal void AwakeTree()
        {
            if (!m_bAwake)
            {
                m_bAwake = true;
                if (m_transform.parent == null) UnityPlayer.Register(this);
            }
            if (!activeInHierarchy) return;
            foreach (Component c in m_components.ToArray()) if (!c.m_bAwoken) UnityPlayer.AwakeComponent(c);
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.AwakeTree();
        }

        internal void DestroyTree()
        {
            if (m_bDestroyed) return;
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in m_components.ToArray()) if (!(c is Transform)) c.DestroyComponent();
            if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
            m_transform.m_bDestroyed = true;
            m_bDestroyed = true;
            UnityPlayer.Unregister(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_bAwoken;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponents<T>() where T : class { return m_gameObject.GetComponents<T>(); }

        internal virtual object CloneComponent() { return MemberwiseClone(); }
        protected override Object Clone()
        {
            if (m_gameObject == null) return base.Clone();
            int i = m_gameObject.m_components.IndexOf(this);
            return ((GameObject)Instantiate(m_gameObject)).m_components[i];
        }

        internal void DestroyComponent()
        {
            if (m_bDestroyed) return;
            // Only OnDestroy is sent, unlike Unity, which first sends OnDisable to an enabled
            // script on an active object.
            if (this is MonoBehaviour && m_bAwoken) UnityPlayer.CallMethod(this, "OnDestroy", null);
            m_bDestroyed = true;
            if (m_gameObject != null) m_gameObject.m_components.Remove(this);
            UnityPlayer.Forget(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_bEnabled = true;
        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                // Sends OnEnable or OnDisable even while the object is inactive in the hierarchy,
                // unlike Unity, which sends them only while the object is active.
                if (this is MonoBehaviour && m_bAwoken) UnityPlayer.CallMethod(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal string m_name;
        internal object m_wait;
        internal bool m_bDone;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) { m_owner = owner; m_routine = routine; m_name = name; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bStarted;


        public void Invoke(string methodName, float time) { UnityPlayer.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityPlayer.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { UnityPlayer.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return UnityPlayer.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        /// <summary>
        /// Starts the coroutine even on an inactive object, unlike Unity, which logs an error and
        /// starts nothing there.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = UnityPlayer.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object ret = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            return ret is IEnumerator ? UnityPlayer.StartCoroutine(this, (IEnumerator)ret, methodName) : null;
        }
        public void StopCoroutine(string methodName) { UnityPlayer.StopCoroutines(this, methodName, null); }


        // As Unity's Instantiate: a new instance (field initializers run) with the fields Unity
        // serializes copied: public or [SerializeField] fields of serializable types.
        internal override object CloneComponent()
        {
            MonoBehaviour copy = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
            foreach (FieldInfo f in SerializedFields(GetType()))
            {
                object v = f.GetValue(this);
                if (v is Array) v = ((Array)v).Clone();
                else if (v is IList && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), v);
                f.SetValue(copy, v);
            }
            copy.enabled = enabled;
            return copy;
        }

        // As a prefab's deserialized component: serialized arrays and lists empty, not null.
        internal static void EmptySerialized(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        internal static void Remap(MonoBehaviour mb, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(mb.GetType()))
            {
                Object o = f.GetValue(mb) as Object;
                Object to;
                if ((object)o != null && map.TryGetValue(o, out to)) f.SetValue(mb, to);
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Namespace == "UnityEngine" && t.IsValueType)
                || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates the object without sending Awake or OnEnable, unlike Unity, which sends both to
        /// a new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                // Keeps world position and rotation but not world scale, unlike Unity, which also
                // keeps the lossy scale as far as the new parent allows.
                Vector3 pos = position; Quaternion rot = rotation;
                SetParentRaw(value);
                position = pos; rotation = rot;
            }
        }
        internal void SetParentRaw(Transform p)
        {
            bool wasRoot = m_parent == null;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            if (gameObject.m_bAwake)
            {
                if (p != null && wasRoot) UnityPlayer.Unregister(gameObject);
                else if (p == null && !wasRoot) UnityPlayer.Register(gameObject);
            }
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void Rotate(Vector3 euler) { m_localRotation = m_localRotation * Quaternion.Euler(euler); }

        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string name) { return Find(name); }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }
}
