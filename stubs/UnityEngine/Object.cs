// Stand-in for Unity's UnityEngine.Object: the root of every engine object, with Unity's null rule
// (a destroyed object == null and is false as a bool), Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private string objectName = string.Empty;
        internal bool destroyed;

        // A component's name is its GameObject's name, as in Unity.
        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : objectName;
            set
            {
                if (this is Component c && c.go != null)
                    c.go.name = value;
                else
                    objectName = value;
            }
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
                return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Takes effect at the end of the frame; Destroy(null) does nothing.
        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj, 0);

        // Takes effect once t scaled seconds have passed, with the Invokes due then (EngineLoop.Step).
        public static void Destroy(Object obj, float t) => EngineLoop.DestroyLater(obj, t);

        // There is one scene and it is never unloaded: nothing to do.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, default);

        // The clone keeps its local position under the parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, position, rotation);

        // Clones the whole hierarchy of a GameObject (or of a component's GameObject, giving the
        // copy of that component) into the scene; Awake/OnEnable run if the clone is active.
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            clone.transform.Attach(parent);
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation;
            }
            EngineLoop.RefreshActive(clone);
            return map[original];
        }

        // A detached copy (an asset until attached): no life cycle runs while it is built.
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true) { active = source.active, tag = source.tag };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.eulerAngles = source.transform.eulerAngles;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddRaw(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        // Scripts: their serialized fields (public or [SerializeField]). Engine components: all
        // their fields. References into the cloned hierarchy point at the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
                ((Behaviour)to).enabledValue = b.enabledValue;
            for (Type t = from.GetType(); !EngineLoop.IsEngineBase(t); t = t.BaseType)
            {
                bool engine = EngineLoop.IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    bool serialized = engine ? !f.IsDefined(typeof(NonSerializedAttribute), false) : EngineLoop.IsSerialized(f);
                    if (serialized && IsCopyable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        // What Unity serializes: plain values, engine objects, arrays and lists of those, and
        // [Serializable] classes of the game.
        static bool IsCopyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsCopyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsCopyable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return newArray;
            }
            if (value is IList list)
            {
                IList newList = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    newList.Add(CopyValue(item, map, depth));
                return newList;
            }
            if (depth >= 10)
                return null;
            object result = type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (EngineLoop.IsSerialized(f) && IsCopyable(f.FieldType))
                        f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
                }
            }
            return result;
        }
    }
}
