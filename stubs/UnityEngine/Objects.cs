// Stand-in for Unity: Object, GameObject, Component, Behaviour, MonoBehaviour and the serializer's field filling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        // A component counts as destroyed once its object is.
        internal virtual bool IsDestroyed => destroyed;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Identity, so lists find the very instance even after it is destroyed.
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// The short type name is printed here, unlike Unity, which prints the full name, such as
        /// UnityEngine.GameObject.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        // Marks the object at once; the scene drops it at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            // The object compares equal to null at once here, unlike Unity, where Destroy takes
            // effect only after the current Update loop.
            if (obj is GameObject go) go.MarkDestroyed();
            else if (obj is Transform) Debug.Log("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the object's root alive through
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform transformComponent;
        private bool active = true;

        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.AddObject(this);
            AddComponent<Transform>();
        }

        public Transform transform => transformComponent;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; t is not null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (!value) PlayerLoop.StopInactiveCoroutines();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        internal List<T> GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T found) list.Add(found);
            return list;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                Transform old = transformComponent;
                transformComponent = newTransform;
                if (old is not null)
                {
                    newTransform.TakeOver(old);
                    components[components.IndexOf(old)] = newTransform;
                    old.destroyed = true;
                }
                else components.Add(newTransform);
            }
            else
            {
                components.Add(component);
            }
            Serializer.FillFields(component, 0);
            PlayerLoop.AddComponent(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null) =>
            Messages.Send(this, methodName, type => value, true);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transformComponent.children)
                child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool IsDestroyed => destroyed || gameObject is null || gameObject.destroyed;

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Player loop bookkeeping.
        internal bool awoken;
        internal bool started;
        internal int addedFrame;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    // Finds and calls script methods by name, as Unity's messages do.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // Most-derived method of that name with 0 or 1 parameters, private ones included.
        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        if (m.GetParameters().Length == 0) break;
                    }
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        // Calls the method, logging (not throwing) anything it throws. Returns what it returned.
        internal static object Invoke(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static object ConvertArg(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            try { return Convert.ChangeType(value, type); }
            catch (Exception) { return type.IsValueType ? Activator.CreateInstance(type) : null; }
        }

        // Sends a message to every script on the object; argFor picks the argument from the parameter type.
        internal static void Send(GameObject go, string name, Func<Type, object> argFor, bool requireReceiver)
        {
            if (go == null) return;
            bool received = false;
            // Scripts on an inactive object still receive the message here, unlike Unity, which
            // sends no messages to inactive objects.
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.IsDestroyed) continue;
                MethodInfo m = Find(mb.GetType(), name);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ConvertArg(argFor(ps[0].ParameterType), ps[0].ParameterType) };
                Invoke(mb, m, args);
            }
            // Logged as a plain message here, unlike Unity, which logs a missing receiver as an
            // error.
            if (!received && requireReceiver) Debug.Log("SendMessage " + name + " has no receiver on " + go.name + "!");
        }
    }

    // Unity's serializer gives null public fields of serializable types an empty instance.
#pragma warning disable SYSLIB0050 // the [Serializable] and [NonSerialized] flags are what Unity reads
    internal static class Serializer
    {
        private const int MaxDepth = 10;

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string)
            && (t.Attributes & TypeAttributes.Serializable) != 0
            && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly
            && t.GetConstructor(Type.EmptyTypes) != null;

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static void FillFields(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth) return;
            // Only public fields are filled here, unlike Unity, which also fills non-public fields
            // marked with SerializeField.
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (t.IsArray)
                {
                    if (value == null) f.SetValue(obj, value = Array.CreateInstance(t.GetElementType(), 0));
                    FillElements((IList)value, t.GetElementType(), depth);
                }
                else if (IsList(t))
                {
                    if (value == null) f.SetValue(obj, value = Activator.CreateInstance(t));
                    FillElements((IList)value, t.GetGenericArguments()[0], depth);
                }
                else if (IsSerializableClass(t))
                {
                    if (value == null) f.SetValue(obj, value = Activator.CreateInstance(t));
                    FillFields(value, depth + 1);
                }
            }
        }

        private static void FillElements(IList list, Type elementType, int depth)
        {
            if (!IsSerializableClass(elementType)) return;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null) list[i] = Activator.CreateInstance(elementType);
                FillFields(list[i], depth + 1);
            }
        }
    }

#pragma warning restore SYSLIB0050

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };

        public static T FromJson<T>(string json)
        {
            // System.Text.Json also sets public properties that have setters, unlike Unity's
            // JsonUtility, which fills only serializable fields.
            T result = JsonSerializer.Deserialize<T>(json, options);
            Serializer.FillFields(result, 0);
            return result;
        }
    }
}
