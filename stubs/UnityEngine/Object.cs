// Stand-in for Unity's UnityEngine.Object: base of every engine object (name, Unity's null semantics for destroyed objects, Instantiate, Destroy, DontDestroyOnLoad).
namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // True when the reference is null or the object has been destroyed (Unity's "fake null").
        internal static bool isNull(Object o)
        {
            return o is null || o.m_Destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !isNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = isNull(x);
            bool yNull = isNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            if (other == null) return m_Destroyed;
            return false;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal Object shallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        // Takes effect at the end of the frame (Engine.runFrame).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Takes effect at the end of the first frame at least t seconds of game time later.
        public static void Destroy(Object obj, float t)
        {
            if (isNull(obj)) return;
            Engine.scheduleDestroy(obj, t);
        }

        // The root of the object's (or component's) game object survives scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component component) go = component.m_GameObject;
            if (isNull(go)) return;
            go.m_Transform.root.m_GameObject.m_KeepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        // As Unity: the copy keeps the original's local position, rotation and scale under the new parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.instantiate(original, parent, true, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.instantiate(original, null, false, true, position, rotation);
        }
    }
}
