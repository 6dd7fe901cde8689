// Stand-in for UnityEngine: Application (a player platform, never the editor) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        Android = 11,
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android in this stub, whereas Unity reports the platform actually running,
            // editor included.
            get { return RuntimePlatform.Android; }
        }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "GameStandInData");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "StreamingAssets") : dir;
            }
        }

        public static void OpenURL(string url)
        {
            // Only records the URL; Unity opens it.
            EngineHost.LastOpenedUrl = url;
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }
}
