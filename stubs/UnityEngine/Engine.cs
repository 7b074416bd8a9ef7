// Stand-in for the Unity engine's player loop, which cannot run here: frames of 1/60 s, the
// message methods found by name, Invoke, coroutines and trigger overlaps. The host calls Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal void Send(string message, params object[] args)
        {
            if (!messages.TryGetValue((GetType(), message), out var method))
                messages[(GetType(), message)] = method = GetType().GetMethod(message,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.GetTypeArray(args), null);
            try { method?.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal void Wake()
        {
            if (awoken || !gameObject.activeInHierarchy) return;
            awoken = true;
            Send("Awake");
        }

        /// <summary>Calls the method after the delay in scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        internal const float frameTime = 1 / 60f;
        internal static double now;
        internal static int frameCount;
        public static float timeScale = 1;
        /// <summary>
        /// Always 1/60 s times timeScale here, while Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime => frameTime * timeScale;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        // A coroutine waits for a scaled time (at), or else for a frame; frames are 1/60 s of real
        // time, so a real-time wait is a count of them.
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at, int frame)> routines = new List<(MonoBehaviour, IEnumerator, double, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Runs one frame: triggers, Start, Update, Invokes, coroutines, then a scene load.</summary>
        public static void Step()
        {
            Time.now += Time.deltaTime;
            Time.frameCount++;
            var live = objects.Where(o => o.activeInHierarchy).ToList();
            // Every overlapping collider pair gets OnTriggerEnter, with no Rigidbody or isTrigger
            // needed as in Unity, and OnTriggerStay or OnTriggerExit is never sent.
            Triggers(live.SelectMany(o => o.components.OfType<Collider>()).ToList());
            var behaviours = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy)) b.Send("Update");
            foreach (var call in invokes.Where(i => i.at <= Time.now).ToList())
                if (invokes.Remove(call) && call.owner) call.owner.Send(call.method);
            foreach (var waiting in routines.Where(r => r.at >= 0 ? r.at <= Time.now : r.frame <= Time.frameCount).ToList())
                if (routines.Remove(waiting) && waiting.owner) Resume(waiting.owner, waiting.routine);
            Input.keysDown.Clear();
            SceneManager.Apply();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            var wait = routine.Current as WaitForSeconds;
            int frames = routine.Current is WaitForSecondsRealtime real ? (int)Math.Ceiling(real.seconds / Time.frameTime) : 1;
            routines.Add((owner, routine, wait == null ? -1 : Time.now + wait.seconds, Time.frameCount + frames));
        }

        static void Triggers(List<Collider> colliders)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j]) && now.Add((colliders[i], colliders[j])) && !touching.Contains((colliders[i], colliders[j])))
                    {
                        Enter(colliders[i], colliders[j]);
                        Enter(colliders[j], colliders[i]);
                    }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.gameObject.activeInHierarchy) b.Send("OnTriggerEnter", other);
        }

        /// <summary>Destroys all but the objects kept by DontDestroyOnLoad, with their Invokes and coroutines.</summary>
        internal static void Unload()
        {
            // Objects are removed at once and get no OnDestroy, which Unity sends on unload.
            foreach (var o in objects.Where(o => !o.transform.root.gameObject.keep).ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
            invokes.RemoveAll(i => !i.owner);
            routines.RemoveAll(r => !r.owner);
        }
    }
}
