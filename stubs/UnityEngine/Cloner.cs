// Stand-in for Unity's serialization as Instantiate and AddComponent use it: the serialized fields
// (public ones, not [NonSerialized]) get Unity's defaults and are deep-copied, with
// references into the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        /// <summary>The fields a copy carries: every field of the stand-in's own types, the public serialized ones of the game's.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    // For game types only public fields are kept, so a private field marked
                    // [SerializeField] is neither copied nor given a default, unlike Unity, which
                    // serializes it.
                    if (t.Assembly == engine || (f.IsPublic && !f.IsInitOnly && Serializable(f.FieldType)))
                        list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // A custom struct passes here without [Serializable], unlike Unity, which needs that
            // attribute on structs other than its own built-in ones; an array of arrays or a
            // List<List<T>> also passes through the recursion above, though Unity serializes
            // neither.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && !t.IsGenericType) || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);
        }

        static bool IsData(Type t) => !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string);

        /// <summary>Unity never leaves a serialized string, list, array or plain class field null.</summary>
        internal static void InitDefaults(object o, int depth = 0)
        {
            if (o.GetType().Assembly == engine || depth > 7) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null || !IsData(f.FieldType)) continue;
                Type t = f.FieldType;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
                if (!t.IsArray && !(v is IList) && v != null) InitDefaults(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                    return na;
                case IList l:
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(Copy(e, map));
                    return nl;
                case IDictionary d:
                    IDictionary nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) nd[e.Key] = Copy(e.Value, map);
                    return nd;
            }
            Type t = v.GetType();
            if (t.IsValueType || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine)) return v;
            object n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map);
            return n;
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy;
            bool wasBuilding = Engine.building;
            Engine.building = true;
            try
            {
                copy = Tree(src, map, pairs);
                foreach ((Component from, Component to) in pairs) Serialization.CopyFields(from, to, map);
                copy.name = src.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { Engine.building = wasBuilding; }
            if (!Engine.building && copy.activeInHierarchy) Engine.Activated(copy);
            return map[original];
        }

        static GameObject Tree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            d.SetActive(s.activeSelf);
            if (s.transform is RectTransform) d.AddComponent(typeof(RectTransform));
            map[s] = d;
            foreach (Component c in s.components)
            {
                Component n = c is Transform ? d.transform : Engine.Attach(d, (Component)Activator.CreateInstance(c.GetType(), true), false);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in s.transform.children)
            {
                Transform t = Tree(child.gameObject, map, pairs).transform;
                t.par = d.transform;
                d.transform.children.Add(t);
            }
            return d;
        }
    }
}
