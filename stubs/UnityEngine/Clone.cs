// Stand-in for Unity's Instantiate: deep clone of a GameObject tree and its components' serialized fields (Unity is not to be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null) return CloneAsset(original, map);

            Host.BeginDefer();
            try
            {
                var pairs = new List<KeyValuePair<Component, Component>>();
                GameObject root = CreateTree(source, map, pairs);
                foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
                root.name = source.name + "(Clone)";
                Transform src = source.transform, dst = root.transform;
                if (parent != null) dst.SetParent(parent, false);
                if (position.HasValue) { dst.position = position.Value; dst.rotation = rotation.Value; }
                else if (parent == null || worldStays) { dst.position = src.position; dst.rotation = src.rotation; }
                return map[original];
            }
            finally { Host.EndDefer(); }
        }

        static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.m_Tag = source.m_Tag;
            go.m_Layer = source.m_Layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            if (source.m_Transform is RectTransform) go.ReplaceTransform(new RectTransform());
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component copy = c is Transform ? go.m_Transform : (Component)CreateInstance(c.GetType());
                if (!(c is Transform)) go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CreateTree(child.m_GameObject, map, pairs);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            var copy = (Object)CreateInstance(original.GetType());
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Unity's serializer leaves no serialized list or array null: a new component holds them empty.
        internal static void InitCollections(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null) continue;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
        }

#pragma warning disable SYSLIB0050
        // Unity's rule: public or [SerializeField], not [NonSerialized], of a type Unity serializes.
        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }
#pragma warning restore SYSLIB0050

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // A list of lists, or an array of arrays through the check above, passes here and is
            // copied element by element, while Unity's serializer skips such nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // Any struct passes here, while Unity serializes a custom struct only if it is marked
            // [Serializable]. So fields of an unmarked struct type are copied here but not by
            // Unity.
            if (t.IsValueType) return !t.IsPointer;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (depth > 10) return null;
            if (value is Array a)
            {
                Type e = t.GetElementType();
                if (e.IsValueType || e == typeof(string)) return a.Clone();
                Array r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) r.Add(CopyValue(item, map, depth + 1));
                return r;
            }
            if (!IsSerializable(t)) return null;
            object copy = CreateInstance(t);
            foreach (FieldInfo f in SerializedFields(t))
                f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}
