// Stand-in for UnityEngine: EngineHost, the host that runs frames, resets the world, registers scenes and prefabs and drives input.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class SceneLoad
        {
            public string name;
            public AsyncOperation op;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static readonly List<SceneLoad> s_pendingLoads = new List<SceneLoad>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static int s_assetDepth;

        public static string LastOpenedUrl { get; set; }
        public static bool QuitRequested { get; set; }

        public static Vector3 MousePosition
        {
            get { return Input.s_mousePosition; }
            set { Input.s_mousePosition = value; }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Object.DestroyNow(go);
                }
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_destroyQueue.Clear();
            s_pendingLoads.Clear();
            s_scenes.Clear();
            s_assetDepth = 0;
            CoroutineRunner.s_all.Clear();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            DG.Tweening.TweenEngine.Reset();
            SceneManager.s_activeScene = "";
            LastOpenedUrl = null;
            QuitRequested = false;
        }

        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            for (int i = 0; i < s_pendingStart.Count; i++)
            {
                MonoBehaviour b = s_pendingStart[i];
                if (!b.m_destroyed && !b.m_started && b.m_onEnabled)
                {
                    b.m_started = true;
                    LifeCycle.Send(b, "Start");
                }
            }
            s_pendingStart.RemoveAll(b => b.m_started || b.m_destroyed);
            SendToAll("Update");
            CoroutineRunner.Resume(false);
            DG.Tweening.TweenEngine.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            SendToAll("LateUpdate");
            // As in Unity, objects destroyed this frame are gone before rendering, so before the
            // end-of-frame coroutines resume.
            ProcessDestroys();
            CoroutineRunner.Resume(true);
            ProcessDestroys();
            ProcessSceneLoads();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int steps = (int)Math.Round(seconds / dt);
            for (int i = 0; i < steps; i++)
            {
                Step(dt);
            }
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds = 30f)
        {
            const float dt = 1f / 60f;
            for (float t = 0f; t < maxSeconds; t += dt)
            {
                if (cond())
                {
                    return true;
                }
                Step(dt);
            }
            return cond();
        }

        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            Resources.s_builders[resourcesPath] = build;
            Resources.s_prefabs.Remove(resourcesPath);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.s_buttons[button] = down;
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_pendingKeys.Add(key);
        }

        public static void ClickCollider(Vector3 screenPos)
        {
            MousePosition = screenPos;
            Vector3 world = Camera.main.ScreenToWorldPoint(screenPos);
            Collider2D top = null;
            foreach (Collider2D c in Physics2D.OverlapPointAll(world))
            {
                if (top == null || c.transform.position.z <= top.transform.position.z)
                {
                    top = c;
                }
            }
            if (top == null)
            {
                return;
            }
            foreach (string message in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
            {
                foreach (MonoBehaviour b in top.GetComponents<MonoBehaviour>())
                {
                    if (b.isActiveAndEnabled)
                    {
                        LifeCycle.Send(b, message);
                    }
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_destroyed && b.m_started && b.m_onEnabled)
                {
                    LifeCycle.Send(b, message);
                }
            }
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                int index = s_destroyQueue.FindIndex(p => p.Value <= Time.s_time + 1e-5);
                if (index < 0)
                {
                    return;
                }
                Object obj = s_destroyQueue[index].Key;
                s_destroyQueue.RemoveAt(index);
                Object.DestroyNow(obj);
            }
        }

        private static void ProcessSceneLoads()
        {
            while (s_pendingLoads.Count > 0)
            {
                SceneLoad load = s_pendingLoads[0];
                s_pendingLoads.RemoveAt(0);
                foreach (GameObject go in s_objects.ToArray())
                {
                    if (go.transform.parent == null && !go.m_dontDestroy)
                    {
                        Object.DestroyNow(go);
                    }
                }
                SceneManager.s_activeScene = load.name;
                if (s_scenes.TryGetValue(load.name, out Action build))
                {
                    build();
                }
                load.op.m_done = true;
            }
        }
    }
}
