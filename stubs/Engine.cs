// Stand-in for the Unity engine's player loop: the host (the example program or the tests) runs
// frames here. Awake, Start and Update are the scripts' own private methods, found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<DG.Tweening.Tweener> tweens = new List<DG.Tweening.Tweener>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        internal static bool loading;
        static int frame;
        static double time;

        /// <summary>Every live GameObject, children included, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>Runs the frames of the given time, with no real waiting.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            // Time advances by a fixed 1/60 s a frame, unlike Unity's measured frame time, so
            // frame 60 is time 1.0.
            time = frame * (double)Time.deltaTime;

            foreach (Component c in Live())
            {
                if (c != null && !c.started && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    c.Send("Start");
                }
            }
            // Only Update is sent each frame; unlike Unity, there is no FixedUpdate or LateUpdate.
            foreach (Component c in Live())
            {
                if (c != null && c.started && c.gameObject.activeInHierarchy)
                {
                    c.Send("Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && time + 1e-6 >= r.resumeAt)
                {
                    Advance(r);
                }
            }
            foreach (DG.Tweening.Tweener t in tweens.ToArray())
            {
                if (t.Step(Time.deltaTime))
                {
                    tweens.Remove(t);
                }
            }
            foreach (GameObject go in doomed)
            {
                Kill(go);
            }
            doomed.Clear();
        }

        /// <summary>Destroys every object, kept ones too, and stops all coroutines and tweens.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Kill(go);
            }
            routines.Clear();
            tweens.Clear();
            doomed.Clear();
            frame = 0;
            time = 0;
            AudioListener.volume = 1;
        }

        static List<Component> Live()
        {
            List<Component> live = new List<Component>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    live.AddRange(go.components);
                }
            }
            return live;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            if (r.body.MoveNext())
            {
                r.frame = frame;
                WaitForSeconds wait = r.body.Current as WaitForSeconds;
                r.resumeAt = time + (wait == null ? 0 : wait.seconds);
            }
            else
            {
                routines.Remove(r);
            }
        }

        /// <summary>Runs Awake once on each component under go that is active in hierarchy.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awake)
                {
                    c.awake = true;
                    c.Send("Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static void Doom(GameObject go)
        {
            doomed.Add(go);
        }

        internal static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            // Unlike Unity, no OnDisable or OnDestroy is sent to the components of a destroyed
            // object.
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.Attach(null);
            objects.Remove(go);
        }

        internal static void Send(this Component c, string message)
        {
            MethodInfo method = c.GetType().GetMethod(
                message,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                Type.EmptyTypes
            );
            method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
