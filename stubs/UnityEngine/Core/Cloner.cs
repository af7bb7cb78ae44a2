// Stand-in for the engine's object copying behind Instantiate (UnityEngine): copies a hierarchy and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly, corlib = typeof(object).Assembly;

        internal static object New(Type t)
        {
            object o;
            try { o = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(t); }
            if (o is Object u && u.id == 0) u.id = Object.NextId();
            return o;
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var o = (Object)New(original.GetType());
                map[original] = o;
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            Transform t = root.transform;
            if (place.HasValue)
            {
                t.Link(parent);
                t.position = place.Value.pos;
                t.rotation = place.Value.rot;
            }
            else if (parent != null)
            {
                Vector3 p = src.transform.position;
                Quaternion r = src.transform.rotation;
                t.Link(parent);
                if (worldStays) { t.position = p; t.rotation = r; }
            }
            foreach (var (_, d) in pairs)
            {
                d.OnCreated();
                if (d is MonoBehaviour mb) Host.behaviours.Add(mb);
            }
            if (root.activeInHierarchy) Host.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name);
            d.layer = s.layer;
            d.tag = s.tag;
            d.activeSelf = s.activeSelf;
            map[s] = d;
            Transform st = s.transform;
            if (st.GetType() != typeof(Transform)) d.ReplaceTransform(st.GetType());
            Transform dt = d.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[st] = dt;
            pairs.Add((st, dt));
            for (int i = 1; i < s.components.Count; i++)
            {
                Component sc = s.components[i];
                var dc = (Component)New(sc.GetType());
                dc.gameObject = d;
                d.components.Add(dc);
                map[sc] = dc;
                pairs.Add((sc, dc));
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, map, pairs).transform.Link(dt);
            return d;
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Copied(f)) continue;
                    object v = f.GetValue(s);
                    // System collections other than arrays and List<T> are not copied: the copy keeps its own.
                    if (v != null && v.GetType().Assembly == corlib && !v.GetType().IsValueType && !(v is string) && !(v is Array) && !IsList(v.GetType())) continue;
                    f.SetValue(d, CopyValue(v, map));
                }
            }
        }

        // Engine stand-in types keep all their state; the project's types keep what the engine serializes.
        static bool Copied(FieldInfo f)
        {
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == stubs) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return t.Assembly != corlib && (t.IsSerializable || t.Assembly == stubs);
        }

        // As the engine's serializer does for a new component: serialized lists, arrays, strings and plain classes are never null.
        internal static void FillSerialized(object o, int depth = 0)
        {
            for (Type t = o.GetType(); depth < 7 && t != null && t.Assembly != stubs && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Copied(f) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, string.Empty);
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (!ft.IsValueType && !ft.IsAbstract && !ft.IsInterface)
                    {
                        object v = New(ft);
                        FillSerialized(v, depth + 1);
                        f.SetValue(o, v);
                    }
                }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is Delegate) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == stubs)) return v;
            // A plain-class object that is referenced twice in the copied data maps to one shared
            // copy here, and cycles are followed only once, whereas Unity's serializer copies each
            // such reference inline as a separate object.
            if (!t.IsValueType && map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                // A multidimensional array is copied here with Array.Clone, which shares its
                // elements, whereas Unity does not serialize such arrays and leaves the clone's
                // own value.
                if (a.Rank != 1) return a.Clone();
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
                return b;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) l.Add(CopyValue(x, map));
                return l;
            }
            if (t.Assembly == corlib || (t.Assembly == stubs && !t.IsSerializable)) return v;
            object c = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : New(t);
            if (!t.IsValueType) map[v] = c;
            CopyFields(v, c, map);
            return c;
        }
    }
}
