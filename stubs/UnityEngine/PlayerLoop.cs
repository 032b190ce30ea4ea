// Stand-in for Unity's player loop. The host runs each frame with RunFrame: Awake and Start once on each
// active MonoBehaviour in creation order, then Update, then the frame's Destroy calls and scene load.
// Messages are found by name on the most derived class that declares them, whatever their access, and an
// exception in one is logged, as Unity does. Async continuations and their errors run on the frame's thread.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly FrameContext context = new FrameContext();

        public static void RunFrame(float deltaTime, IEnumerable<KeyCode> keysHeld)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.Hold(keysHeld);
            context.RunPosted();
            for (int i = 0; i < MonoBehaviour.all.Count; i++)
            {
                MonoBehaviour behaviour = MonoBehaviour.all[i];
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    // Awake waits for the first frame after the behaviour is created and runs
                    // right before that behaviour's Start. Unity instead calls Awake when the
                    // object is instantiated, and during a scene load it calls every Awake before
                    // any Start.
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Send(behaviour, "Awake");
                    }
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        // Start is sent even to a disabled behaviour, unlike Unity, which holds
                        // Start back until the script is enabled. A Start returning IEnumerator is
                        // invoked here but not run as a coroutine.
                        Send(behaviour, "Start");
                    }
                }
            }
            foreach (MonoBehaviour behaviour in MonoBehaviour.all.ToArray())
            {
                if (behaviour.started && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    // Only Awake, Start and Update are ever sent, unlike Unity, which also calls
                    // LateUpdate, FixedUpdate and OnEnable.
                    Send(behaviour, "Update");
                }
            }
            Object.CarryOutDestroy(Object.pendingDestroy);
            SceneManager.CarryOutLoad();
        }

        // Empties the world, the kept objects too, for a new start in the same process.
        public static void Reset()
        {
            Object.CarryOutDestroy(new List<GameObject>(GameObject.all));
            Object.pendingDestroy.Clear();
            SceneManager.Reset();
            Time.time = 0;
            Input.Hold(null);
            Input.Hold(null);
            Application.hasQuit = false;
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            return messages[(type, message)] = found;
        }

        sealed class FrameContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (posted)
                {
                    posted.Enqueue((callback, state));
                }
            }

            public void RunPosted()
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) item;
                    lock (posted)
                    {
                        if (posted.Count == 0)
                        {
                            return;
                        }
                        item = posted.Dequeue();
                    }
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
}
