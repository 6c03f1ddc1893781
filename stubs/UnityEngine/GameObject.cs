// Stand-in for Unity's UnityEngine.GameObject: a node of the in-memory scene hierarchy holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_KeepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t == typeof(RectTransform)) rect = true;
                }
            }
            init(name, rect);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
                }
            }
        }

        // Used by the cloner: a game object with a bare transform of the given kind.
        internal GameObject(string name, bool rectTransform)
        {
            init(name, rectTransform);
        }

        private void init(string name, bool rectTransform)
        {
            this.name = name;
            Engine.registerObject(this);
            Transform t = rectTransform ? new RectTransform() : new Transform();
            attach(t);
            m_Transform = t;
        }

        internal void attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.registerComponent(component);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Any int is stored as the layer in this stub, unlike Unity, which accepts only layers 0
        /// to 31 and logs an error for other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, whose setter throws for a
        /// tag that is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Only the flag changes in this stub. Unity also calls OnEnable or OnDisable on the
        /// scripts of every object whose activeInHierarchy changes.
        /// </summary>
        public void SetActive(bool value)
        {
            m_ActiveSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T found) result.Add(found);
            }
            return result.ToArray();
        }

        // Depth first, this object first; only objects active in the hierarchy unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            collectInChildren(this, includeInactive, result, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            collectInChildren(this, includeInactive, result, false);
            return result.ToArray();
        }

        private static bool collectInChildren<T>(GameObject go, bool includeInactive, List<T> result, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components)
            {
                if (c is T found)
                {
                    result.Add(found);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (collectInChildren(child.m_GameObject, includeInactive, result, firstOnly) && firstOnly) return true;
            }
            return false;
        }

        // This object, then its ancestors; only objects active in the hierarchy.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) replaceTransform(new RectTransform());
                return m_Transform;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component that can be added");
                return null;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            attach(component);
            return component;
        }

        // Adding a RectTransform turns the plain Transform into one, keeping its place in the hierarchy.
        private void replaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_LocalPosition = old.m_LocalPosition;
            replacement.m_LocalRotation = old.m_LocalRotation;
            replacement.m_LocalScale = old.m_LocalScale;
            replacement.m_Parent = old.m_Parent;
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in replacement.m_Children) child.m_Parent = replacement;
            if (!(old.m_Parent is null))
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = replacement;
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            replacement.m_GameObject = this;
            m_Components[m_Components.IndexOf(old)] = replacement;
            Engine.registerComponent(replacement);
            m_Transform = replacement;
        }

        // Active objects only. A plain name matches anywhere in the hierarchy; a path "a/b/c" starts at an
        // object named "a" anywhere (at a root if it starts with '/') and goes down through children.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject root in Engine.liveRoots())
                {
                    GameObject found = findByName(root, name);
                    if (!(found is null)) return found;
                }
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] segments = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.liveRoots())
            {
                GameObject found = rooted ? findPath(root, segments, 0) : findPathAnywhere(root, segments);
                if (!(found is null)) return found;
            }
            return null;
        }

        private static GameObject findByName(GameObject go, string name)
        {
            if (!go.m_ActiveSelf) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = findByName(child.m_GameObject, name);
                if (!(found is null)) return found;
            }
            return null;
        }

        private static GameObject findPathAnywhere(GameObject go, string[] segments)
        {
            if (!go.m_ActiveSelf) return null;
            GameObject found = findPath(go, segments, 0);
            if (!(found is null)) return found;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                found = findPathAnywhere(child.m_GameObject, segments);
                if (!(found is null)) return found;
            }
            return null;
        }

        // As in Unity, a path is followed from an active object down to children that may be inactive
        private static GameObject findPath(GameObject go, string[] segments, int index)
        {
            if ((index == 0 && !go.m_ActiveSelf) || go.name != segments[index]) return null;
            if (index == segments.Length - 1) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = findPath(child.m_GameObject, segments, index + 1);
                if (!(found is null)) return found;
            }
            return null;
        }
    }
}
