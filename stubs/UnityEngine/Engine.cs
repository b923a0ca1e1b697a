// Stand-in for Unity (not Unity's code): the player loop. The host plays a frame with Engine.Frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Start, Update, coroutines, LateUpdate, then the frame's destroys.</summary>
        public static void Frame(float deltaTime)
        {
            // Time.deltaTime is set equal to the unscaled value, so no time scale applies here,
            // unlike Unity, which multiplies deltaTime by Time.timeScale.
            Time.deltaTime = deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            Coroutine[] running = coroutines.ToArray();
            // Unlike Unity's player loop, a frame here runs no FixedUpdate or physics step.
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            SendToStarted("Update");
            foreach (Coroutine c in running)
            {
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            SendToStarted("LateUpdate");
            while (pendingDestroys.Count > 0)
            {
                Object[] destroys = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                Array.ForEach(destroys, DestroyNow);
            }
        }

        private static List<MonoBehaviour> Running()
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject go in gameObjects.ToArray())
            {
                found.AddRange(go.GetComponents<MonoBehaviour>());
            }
            return found;
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour b in Running())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>Calls the component's own method of that name, public or not, as Unity sends its messages.</summary>
        internal static void Send(Component c, string message)
        {
            var key = Tuple.Create(c.GetType(), message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = c.GetType(); method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                for (int i = go.transform.childCount - 1; i >= 0; --i)
                {
                    DestroyNow(go.transform.GetChild(i).gameObject);
                }
                Array.ForEach(go.components.ToArray(), Destroyed);
                go.destroyed = true;
                go.transform.SetParent(null, false);
                gameObjects.Remove(go);
            }
            else if (component != null)
            {
                Destroyed(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void Destroyed(Component c)
        {
            if (c is Behaviour && ((Behaviour)c).isActiveAndEnabled)
            {
                Send(c, "OnDisable");
            }
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
