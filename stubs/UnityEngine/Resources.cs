// Stand-in for Unity's UnityEngine.Resources: the art is missing, so Load answers a blank placeholder of the asked type named by the path
// (the same one for the same path and type, as Unity answers the same asset); a GameObject is a new inactive empty object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<KeyValuePair<string, Type>, Object> s_Loaded = new Dictionary<KeyValuePair<string, Type>, Object>();

        public static Object Load(string path)
        {
            // Unity's Load(path) loads an asset of any type, but this stub always asks for a
            // GameObject.
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            KeyValuePair<string, Type> key = new KeyValuePair<string, Type>(path, systemTypeInstance);
            Object loaded;
            if (s_Loaded.TryGetValue(key, out loaded) && !Object.isNull(loaded)) return loaded;
            loaded = placeholder(path, systemTypeInstance);
            if (!(loaded is null)) s_Loaded[key] = loaded;
            return loaded;
        }

        private static Object placeholder(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject go = new GameObject(path);
                go.SetActive(false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(path);
                go.SetActive(false);
                return go.AddComponent(type);
            }
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = path;
            return asset;
        }
    }
}
