// Stand-in for UnityEngine: AsyncOperation and SceneManagement (scenes are built by EngineHost-registered builders).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;

        public bool isDone
        {
            get { return m_done; }
        }

        public float progress
        {
            get { return m_done ? 1f : 0f; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_name;

        internal Scene(string name)
        {
            m_name = name;
        }

        public string name
        {
            get { return m_name; }
        }
    }

    public static class SceneManager
    {
        internal static string s_activeScene = "";

        public static Scene GetActiveScene()
        {
            return new Scene(s_activeScene);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // Unlike Unity, nothing loads here: the request is only queued on EngineHost.
            EngineHost.s_pendingLoads.Add(new EngineHost.SceneLoad { name = sceneName, op = op });
            return op;
        }
    }
}
