// Stand-in for the Unity engine: its frame loop, just big enough to run the game's scripts. The host
// hands it the build list, one entry per build index that lays out that scene's objects, then runs
// frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool QuitRequested;
        public static int ActiveScene;

        private static List<Action> s_BuildList;
        private static int s_PendingScene = -1;
        private static float s_Time;
        private static List<(IEnumerator routine, float resumeAt)> s_Coroutines = new List<(IEnumerator, float)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> s_Overlaps = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void Start(List<Action> buildList, int sceneIndex)
        {
            s_BuildList = buildList;
            QuitRequested = false;
            s_Time = 0;
            Load(sceneIndex);
            StartNewScripts();
        }

        public static void Frame()
        {
            // Each frame adds the fixed Time.deltaTime set by the host, unlike Unity, where it
            // follows the real time between frames.
            s_Time += Time.deltaTime;
            Collide();

            foreach (MonoBehaviour script in Scripts(Objects.ToArray()))
            {
                Send(script, "Update");
            }

            List<(IEnumerator routine, float resumeAt)> waiting = s_Coroutines;
            s_Coroutines = new List<(IEnumerator, float)>();
            foreach ((IEnumerator routine, float resumeAt) in waiting)
            {
                if (s_Time >= resumeAt)
                {
                    Resume(routine);
                }
                else
                {
                    s_Coroutines.Add((routine, resumeAt));
                }
            }

            if (s_PendingScene >= 0)
            {
                Load(s_PendingScene);
            }
            // Copies instantiated this frame and a newly loaded scene start before anything reaches them.
            StartNewScripts();
        }

        internal static void LoadScene(int sceneIndex)
        {
            if (sceneIndex < 0 || sceneIndex >= s_BuildList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(sceneIndex), $"Scene {sceneIndex} is not in the build list.");
            }
            s_PendingScene = sceneIndex;
        }

        internal static void StartCoroutine(MonoBehaviour owner, string methodName)
        {
            // As in the engine, the coroutine runs at once up to its first yield.
            Resume((IEnumerator)Send(owner, methodName));
        }

        private static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                s_Coroutines.Add((routine, s_Time + (routine.Current is WaitForSeconds wait ? wait.m_Seconds : 0)));
            }
        }

        private static void Load(int sceneIndex)
        {
            Objects.Clear();
            s_Coroutines.Clear();
            s_Overlaps.Clear();
            s_PendingScene = -1;
            ActiveScene = sceneIndex;
            s_BuildList[sceneIndex]();
        }

        private static void StartNewScripts()
        {
            foreach (MonoBehaviour script in Scripts(Objects.ToArray()))
            {
                if (!script.m_Started)
                {
                    script.m_Started = true;
                    Send(script, "Start");
                }
            }
        }

        // Sends OnTriggerEnter2D to both objects when two boxes begin to overlap.
        private static void Collide()
        {
            List<BoxCollider2D> colliders = new List<BoxCollider2D>();
            foreach (GameObject gameObject in Objects)
            {
                BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
                if (collider != null)
                {
                    colliders.Add(collider);
                }
            }

            HashSet<(BoxCollider2D, BoxCollider2D)> overlaps = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Bounds a = colliders[i].bounds;
                    Bounds b = colliders[j].bounds;
                    // Boxes that only touch at an edge don't overlap.
                    if (Mathf.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Mathf.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y)
                    {
                        // Any two boxes that begin to overlap get OnTriggerEnter2D here, with no
                        // trigger flag or Rigidbody2D needed, as Unity needs. OnTriggerStay2D and
                        // OnTriggerExit2D are never sent, though Unity sends both.
                        overlaps.Add((colliders[i], colliders[j]));
                        if (!s_Overlaps.Contains((colliders[i], colliders[j])))
                        {
                            SendTrigger(colliders[i].gameObject, colliders[j]);
                            SendTrigger(colliders[j].gameObject, colliders[i]);
                        }
                    }
                }
            }
            s_Overlaps = overlaps;
        }

        private static void SendTrigger(GameObject gameObject, Collider2D other)
        {
            foreach (MonoBehaviour script in Scripts(gameObject))
            {
                Send(script, "OnTriggerEnter2D", other);
            }
        }

        private static List<MonoBehaviour> Scripts(params GameObject[] gameObjects)
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject gameObject in gameObjects)
            {
                foreach (Component component in gameObject.m_Components)
                {
                    if (component is MonoBehaviour script)
                    {
                        scripts.Add(script);
                    }
                }
            }
            return scripts;
        }

        // The scripts' messages are private, so they are found by name, as the engine does.
        private static object Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
