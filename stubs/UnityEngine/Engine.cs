// Part of the Unity engine stand-in (not a Unity type): the hooks the console player drives — the live objects, and one frame
// (Start, mouse-over events, Update, end-of-frame destruction, scene swap, end-of-frame input and time bookkeeping).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Called at the end of the frame in which SceneManager.LoadScene was called, once the old scene is gone, with the scene's name.
        public static Action<string> sceneBuilder;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        // Live components by the kinds the engine walks (behaviours, colliders, cameras), in creation order.
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Collider> s_Colliders = new List<Collider>();
        private static readonly List<Camera> s_Cameras = new List<Camera>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Dictionary<Type, MethodInfo>> s_Messages = new Dictionary<string, Dictionary<Type, MethodInfo>>();
        private static string s_PendingScene;
        private static GameObject s_Hovered;

        // All live game objects (roots and children, active or not), in creation order.
        public static List<GameObject> getObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in s_Objects)
            {
                if (!go.m_Destroyed) result.Add(go);
            }
            return result;
        }

        // The live root objects, in creation order.
        public static List<GameObject> getRoots()
        {
            return liveRoots();
        }

        public static void runFrame()
        {
            // (1) Start, until no newly eligible behaviour is left.
            bool startedOne = true;
            while (startedOne)
            {
                startedOne = false;
                foreach (MonoBehaviour b in behaviours())
                {
                    if (b.m_Started || b.m_Destroyed || !b.enabled || !b.m_GameObject.activeInHierarchy) continue;
                    b.m_Started = true;
                    startedOne = true;
                    sendMessage(b, "Start");
                }
            }

            // (2) Mouse-over events on the collider under the pointer, before Update as in Unity.
            mouseEvents();

            // (3) Update.
            foreach (MonoBehaviour b in behaviours())
            {
                if (!b.m_Started || b.m_Destroyed || !b.enabled || !b.m_GameObject.activeInHierarchy) continue;
                // runFrame sends Update but no LateUpdate or FixedUpdate, both of which Unity's
                // frame loop also calls.
                sendMessage(b, "Update");
            }

            // (4) Destroys due by now.
            applyDestroys();

            // (5) Scene swap.
            swapScene();

            // (6) End of frame.
            Input.endFrame();
            Time.endFrame();
        }

        // The end of the frame in which the player handled an input event: its destroys, then its scene swap.
        public static void endInputEvent()
        {
            applyDestroys();
            swapScene();
        }

        private static void swapScene()
        {
            if (s_PendingScene == null) return;
            string scene = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject root in liveRoots())
            {
                if (!root.m_KeepOnLoad) destroyNow(root);
            }
            applyDestroys();
            purge();
            if (sceneBuilder != null) sceneBuilder(scene);
        }

        internal static void registerObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void registerComponent(Component c)
        {
            if (c is MonoBehaviour b) s_Behaviours.Add(b);
            else if (c is Collider collider) s_Colliders.Add(collider);
            else if (c is Camera camera) s_Cameras.Add(camera);
        }

        internal static List<GameObject> liveRoots()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in s_Objects)
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null) result.Add(go);
            }
            return result;
        }

        internal static List<Collider> liveColliders()
        {
            return live(s_Colliders);
        }

        internal static List<Camera> liveCameras()
        {
            return live(s_Cameras);
        }

        private static List<MonoBehaviour> behaviours()
        {
            return live(s_Behaviours);
        }

        private static List<T> live<T>(List<T> components) where T : Component
        {
            List<T> result = new List<T>(components.Count);
            foreach (T c in components)
            {
                if (!c.m_Destroyed) result.Add(c);
            }
            return result;
        }

        internal static void requestScene(string name)
        {
            s_PendingScene = name;
        }

        internal static void scheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void mouseEvents()
        {
            Camera cam = Camera.main;
            GameObject hit = null;
            if (!(cam is null))
            {
                RaycastHit info;
                int mask = ~((1 << 2) | (1 << 5));
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info, Mathf.Infinity, mask))
                {
                    hit = info.collider.m_GameObject;
                }
            }
            if (!ReferenceEquals(hit, s_Hovered))
            {
                if (!Object.isNull(s_Hovered)) sendToObject(s_Hovered, "OnMouseExit");
                s_Hovered = hit;
                if (!(hit is null)) sendToObject(hit, "OnMouseEnter");
            }
            if (hit is null || hit.m_Destroyed) return;
            // Only OnMouseEnter, OnMouseExit, OnMouseOver and OnMouseDown are sent; Unity also
            // sends OnMouseDrag, OnMouseUp and OnMouseUpAsButton.
            sendToObject(hit, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && !hit.m_Destroyed) sendToObject(hit, "OnMouseDown");
        }

        private static void sendToObject(GameObject go, string message)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Destroyed) sendMessage(b, message);
            }
        }

        // Calls the behaviour's method of that name (private or public, no parameter) if its class declares one;
        // an exception is printed as Unity logs it, and the frame goes on.
        private static void sendMessage(MonoBehaviour b, string message)
        {
            MethodInfo method = findMessage(b.GetType(), message);
            if (method == null) return;
            try
            {
                // A Start or other message declared as returning IEnumerator only builds its
                // iterator here, so its body never runs, while Unity runs it as a coroutine.
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                logException(e.InnerException ?? e);
            }
        }

        // "Error: " + type + message, then the stack trace without the reflection frames that called the script.
        internal static void logException(Exception e)
        {
            List<string> lines = new List<string>();
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
            {
                string l = line.TrimEnd('\r');
                if (l.Length == 0 || l.TrimStart().StartsWith("at System.Reflection.") || l.TrimStart().StartsWith("at InvokeStub_")) continue;
                lines.Add(l);
            }
            Console.WriteLine("Error: " + e.GetType().FullName + ": " + e.Message + (lines.Count > 0 ? Environment.NewLine + string.Join(Environment.NewLine, lines) : ""));
        }

        private static MethodInfo findMessage(Type type, string message)
        {
            Dictionary<Type, MethodInfo> byType;
            if (!s_Messages.TryGetValue(message, out byType))
            {
                byType = new Dictionary<Type, MethodInfo>();
                s_Messages[message] = byType;
            }
            MethodInfo method;
            if (byType.TryGetValue(type, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) break;
            }
            byType[type] = method;
            return method;
        }

        private static void applyDestroys()
        {
            bool any = s_PendingDestroys.Count > 0;
            while (true)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_PendingDestroys.Count; i++)
                {
                    if (s_PendingDestroys[i].Value <= Time.time + 1e-4f)
                    {
                        due.Add(s_PendingDestroys[i].Key);
                        s_PendingDestroys.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0) break;
                foreach (Object obj in due) destroyNow(obj);
            }
            if (any) purge();
        }

        private static void destroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                Transform parent = go.m_Transform.m_Parent;
                if (!(parent is null)) parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                destroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                destroyComponent(c);
                if (!(c.m_GameObject is null)) c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void destroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) destroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray()) destroyComponent(c);
            go.m_Destroyed = true;
        }

        private static void destroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            // OnDestroy goes to every behaviour here, with no OnDisable before it; Unity sends
            // OnDisable first and calls OnDestroy only on objects that were once active.
            if (c is MonoBehaviour b) sendMessage(b, "OnDestroy");
            c.m_Destroyed = true;
        }

        private static void purge()
        {
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(c => c.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Cameras.RemoveAll(c => c.m_Destroyed);
        }
    }
}
