// Stand-in for Unity's UnityEngine.Events.UnityEvent: persistent calls — (target, method name, argument)
// wired as in a scene, added through the hook addPersistentListener (not a Unity member) and copied by Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            internal Object target;
            internal string methodName;
            internal object argument;
        }

        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Hook: a persistent call, invoked by reflection: the target's public method of that name, given the argument if it takes one.
        // The argument is usually an engine object (remapped by Instantiate like the target) but may be a bool, number or string.
        public void addPersistentListener(Object target, string methodName, object argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void invokePersistentCalls()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (Object.isNull(call.target)) continue;
                invoke(call);
            }
        }

        private static void invoke(PersistentCall call)
        {
            object argument = call.argument is Object o && Object.isNull(o) ? null : call.argument;
            MethodInfo noArgument = null;
            MethodInfo withArgument = null;
            object converted = null;
            foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != call.methodName) continue;
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 0 && noArgument == null) noArgument = m;
                if (parameters.Length == 1 && withArgument == null && convert(argument, parameters[0].ParameterType, out converted)) withArgument = m;
            }
            MethodInfo method = argument != null && withArgument != null ? withArgument : (noArgument ?? withArgument);
            if (method == null)
            {
                Debug.LogError("Persistent call: no public method " + call.methodName + " on " + call.target.GetType().Name + " fits");
                return;
            }
            try
            {
                method.Invoke(call.target, method == withArgument ? new object[] { converted } : null);
            }
            catch (TargetInvocationException e)
            {
                Engine.logException(e.InnerException ?? e);
            }
        }

        // The argument as the parameter type: as it is, or a game object's component / a component's game object.
        private static bool convert(object argument, Type type, out object converted)
        {
            converted = argument;
            if (argument == null) return !type.IsValueType;
            if (type.IsInstanceOfType(argument)) return true;
            if (argument is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                converted = go.GetComponent(type);
                return converted != null;
            }
            if (argument is Component c && type == typeof(GameObject))
            {
                converted = c.m_GameObject;
                return true;
            }
            return false;
        }

        // A copy for Instantiate: persistent calls with targets and engine-object arguments remapped into the copied subtree.
        internal UnityEventBase copy(Dictionary<Object, Object> map)
        {
            UnityEventBase result = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in m_PersistentCalls)
            {
                Object target = call.target;
                object argument = call.argument;
                Object mapped;
                if (!(target is null) && map.TryGetValue(target, out mapped)) target = mapped;
                if (argument is Object a && map.TryGetValue(a, out mapped)) argument = mapped;
                result.m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.methodName, argument = argument });
            }
            return result;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            invokePersistentCalls();
        }
    }
}
