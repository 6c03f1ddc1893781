// Part of the Unity engine stand-in: Object.Instantiate's copying of a game object subtree (names, flags, transforms,
// every component with its instance fields), remapping references into the copied subtree to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static T instantiate<T>(T original, Transform parent, bool useParent, bool usePose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (Object.isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject;
            if (source is null && original is Component component) source = component.m_GameObject;
            if (source is null)
            {
                // An asset (material, sprite, mesh, texture...): a shallow copy.
                Object copy = original.shallowCopy();
                copy.m_Destroyed = false;
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = copyTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                copyFields(pair.Key, pair.Value, map);
            }

            Transform src = source.m_Transform;
            Transform dst = root.m_Transform;
            dst.m_LocalScale = src.m_LocalScale;
            if (useParent && !Object.isNull(parent))
            {
                dst.m_Parent = parent;
                parent.m_Children.Add(dst);
                dst.m_LocalPosition = src.m_LocalPosition;
                dst.m_LocalRotation = src.m_LocalRotation;
            }
            else if (usePose)
            {
                dst.m_LocalPosition = position;
                dst.m_LocalRotation = rotation;
            }
            else
            {
                dst.m_LocalPosition = src.position;
                dst.m_LocalRotation = src.rotation;
            }
            root.name = source.name + "(Clone)";
            return (T)map[original];
        }

        private static GameObject copyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, source.m_Transform is RectTransform);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform t)
                {
                    map[t] = copy.m_Transform;
                    copy.m_Transform.m_LocalPosition = t.m_LocalPosition;
                    copy.m_Transform.m_LocalRotation = t.m_LocalRotation;
                    copy.m_Transform.m_LocalScale = t.m_LocalScale;
                    pairs.Add(new KeyValuePair<Component, Component>(t, copy.m_Transform));
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = copyTree(child.m_GameObject, map, pairs);
                childCopy.m_Transform.m_Parent = copy.m_Transform;
                copy.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return copy;
        }

        private static void copyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in fieldsOf(source.GetType()))
            {
                f.SetValue(target, copyValue(f.GetValue(source), map, 0));
            }
        }

        // The instance fields a copy takes: those declared below the engine's own bookkeeping classes
        // (Object, Component, Transform), except [NonSerialized], readonly and delegate fields, and a script's private fields.
        private static FieldInfo[] fieldsOf(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Unlike Unity, this also skips a script's private fields marked
                    // [SerializeField], which Unity copies.
                    if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) continue; // a script's private fields are not serialised
                    fields.Add(f);
                }
            }
            result = fields.ToArray();
            s_Fields[type] = result;
            return result;
        }

        private static object copyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here, while Unity's serialisation gives a null
            // [Serializable]-class field a new default instance and a null array or List an empty
            // one.
            if (value == null) return null;
            if (value is Object uo)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is UnityEventBase ev) return ev.copy(map);
            if (depth >= MaxDepth) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(copyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !isSystemType(type))
            {
                // A [Serializable] class of the game or of the engine is copied by value, as Unity serialises it.
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                // Every instance field of the class is copied here, private, readonly and
                // [NonSerialized] ones included, while Unity copies only the fields it serialises.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, copyValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            // Any other reference, such as a Dictionary in a public field, is shared with the
            // original here, while Unity does not serialise it, so its copy keeps its own initial
            // value.
            return value;
        }

        private static bool isSystemType(Type type)
        {
            string ns = type.Namespace ?? "";
            return type.Assembly == typeof(object).Assembly || ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Newtonsoft");
        }
    }
}
