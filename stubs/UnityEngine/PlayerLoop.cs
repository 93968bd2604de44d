// Stand-in for Unity: the player loop (one 0.02 s frame at a time), coroutines, visibility messages, Time, Debug and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal const float FrameTime = 0.02f;

        private static readonly List<GameObject> liveObjects = new List<GameObject>();
        private static readonly IReadOnlyList<GameObject> liveObjectsView = liveObjects.AsReadOnly();
        private static readonly List<Component> allComponents = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        // Live (not yet removed) objects in creation order.
        public static IReadOnlyList<GameObject> objects => liveObjectsView;

        internal static IReadOnlyList<Component> components => allComponents;

        internal static void AddObject(GameObject go) => liveObjects.Add(go);

        internal static void AddComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.addedFrame = frame;
            allComponents.Add(c);
        }

        public static void Reset()
        {
            liveObjects.Clear();
            allComponents.Clear();
            coroutines.Clear();
            frame = 0;
            Time.time = 0f;
            Input.Reset();
            Physics2D.Reset();
            Application.quitRequested = false;
            Debug.exceptions.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / (double)FrameTime);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        public static void RunFrame()
        {
            frame++;
            Time.time = (float)(frame * (double)FrameTime);

            // Awake, in add order; scripts added by an Awake are woken in the same pass.
            for (int i = 0; i < allComponents.Count; i++)
            {
                if (allComponents[i] is MonoBehaviour mb && !mb.awoken && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
            }
            // Start.
            for (int i = 0; i < allComponents.Count; i++)
            {
                if (allComponents[i] is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabled
                    && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
            // Then each frame: fixed update, physics, update, coroutines, animators, late update.
            CallEach("FixedUpdate");
            // FixedUpdate and this physics step run exactly once per frame here; Unity runs them
            // zero or more times per frame to keep pace with fixedDeltaTime.
            Physics2D.Step();
            CallEach("Update");
            StepCoroutines();
            foreach (Component c in Snapshot())
                if (c is Animator animator && !animator.IsDestroyed && animator.enabled && animator.gameObject.activeInHierarchy)
                    animator.Advance();
            CallEach("LateUpdate");
            SpriteRenderer.SendVisibility();

            // Destroyed objects leave; input edges roll over.
            liveObjects.RemoveAll(go =>
            {
                if (!go.destroyed) return false;
                go.transform.DetachFromParent();
                return true;
            });
            allComponents.RemoveAll(c => c.IsDestroyed);
            coroutines.RemoveAll(co => co.done || co.owner.IsDestroyed);
            Input.EndFrame();
        }

        private static List<Component> Snapshot() => new List<Component>(allComponents);

        // Calls a parameterless message; returns what it returned (for IEnumerator Start).
        private static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Messages.Find(mb.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Messages.Invoke(mb, m, null);
        }

        // Update-style messages: started, enabled scripts on active objects not added during this frame.
        private static void CallEach(string message)
        {
            int count = allComponents.Count;
            for (int i = 0; i < count; i++)
            {
                if (allComponents[i] is MonoBehaviour mb && mb.started && mb.addedFrame < frame && mb.enabled
                    && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
                    Call(mb, message);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            StepCoroutine(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        private static void StepCoroutine(Coroutine co)
        {
            co.lastStepFrame = frame;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : float.NegativeInfinity;
        }

        private static void StepCoroutines()
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done) continue;
                if (co.owner.IsDestroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                // A coroutine started or stepped earlier this frame waits for the next one.
                if (co.lastStepFrame == frame) continue;
                // Small tolerance so float rounding of Time.time does not cost a frame.
                if (Time.time + 1e-4f < co.resumeAt) continue;
                StepCoroutine(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Like Unity, deactivating an object stops the coroutines of its scripts.
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine co in coroutines)
                if (co.owner.IsDestroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastStepFrame;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here; Unity's deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameTime;
        public static float fixedDeltaTime => PlayerLoop.FrameTime;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        // Host side: every exception logged since the last PlayerLoop.Reset().
        public static List<Exception> exceptions { get; } = new List<Exception>();

        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            exceptions.Add(exception);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here; in Unity dataPath is read-only and points at the game's data folder.
        /// </summary>
        public static string dataPath { get; set; } = "";

        // Host side: set by Quit(); the host ends its loop when it sees it.
        public static bool quitRequested { get; set; }

        /// <summary>
        /// Only raises the flag; a built Unity player closes on Quit, and the Editor ignores it.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }
}
