// Stand-in for Unity's serialization as Instantiate uses it: a clone gets every public and
// [SerializeField] field of each component, references into the cloned hierarchy point at the
// copies, [Serializable] plain classes are copied by value, and serialized fields are never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone;
            bool wasAsset = EngineHost.assetMode;
            EngineHost.assetMode = false;
            EngineHost.deferDepth++;
            try
            {
                clone = CloneTree(source, null, map, pairs);
                clone.name = source.name + "(Clone)";
                foreach (var pair in pairs)
                    CopyFields(pair.Key, pair.Value, map);
                if (position.HasValue)
                    clone.transform.position = position.Value;
                if (rotation.HasValue)
                    clone.transform.rotation = rotation.Value;
            }
            finally
            {
                EngineHost.deferDepth--;
                EngineHost.assetMode = wasAsset;
            }
            foreach (Transform t in clone.GetComponentsInChildren<Transform>(true))
                EngineHost.AwakenObject(t.gameObject);
            if (original is GameObject)
                return clone;
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                EngineHost.Register(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.m_Children)
                if (!child.m_Destroyed)
                    CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result))
                return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        list.Add(f);
                }
            }
            result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                if (!Supported(f.FieldType))
                    continue;
                f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, 0));
            }
            Fill(target, 0);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !t.IsArray
                && t != typeof(string) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool Supported(Type t)
        {
            // Arrays of arrays and lists of lists pass this check and get copied. Unity's
            // serializer skips such nested containers.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || (t.IsArray && t.GetArrayRank() == 1 && Supported(t.GetElementType()))
                || (IsList(t) && Supported(t.GetGenericArguments()[0])) || IsPlainSerializable(t);
        }

        static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            var obj = value as Object;
            if (obj != null)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (type.IsValueType || type == typeof(string))
                return value;
            // Past this depth the value is dropped as null. Unity's serializer allows nesting down
            // to 10 levels.
            if (depth > 7)
                return null;
            if (type.IsArray)
            {
                var src = (Array)value;
                Type e = type.GetElementType();
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++)
                    dst.SetValue(Copy(src.GetValue(i), e, map, depth + 1), i);
                return dst;
            }
            if (IsList(type))
            {
                Type e = type.GetGenericArguments()[0];
                var dst = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    dst.Add(Copy(item, e, map, depth + 1));
                return dst;
            }
            // The copy keeps the value's runtime type. Unity serializes a plain class field as its
            // declared type, so a subclass instance there comes back as the base class.
            object copy = Create(value.GetType());
            foreach (FieldInfo f in SerializedFields(value.GetType()))
                if (Supported(f.FieldType))
                    f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
            return copy;
        }

        static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Unity never leaves a serialized string, array, list or plain class null.</summary>
        internal static void FillDefaults(Component c) { Fill(c, 0); }

        static void Fill(object target, int depth)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (v != null)
                {
                    if (IsPlainSerializable(t))
                        Fill(v, depth + 1);
                    continue;
                }
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray && t.GetArrayRank() == 1 && Supported(t))
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) && Supported(t))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t))
                {
                    object created = Create(t);
                    Fill(created, depth + 1);
                    f.SetValue(target, created);
                }
            }
        }
    }
}
