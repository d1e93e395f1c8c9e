// Stand-in for UnityEngine's Application, QualitySettings, Light and LightShadows (the engine is
// not on this machine): settings kept as state. Quit only raises QuitRequested for the start
// program, which ends after the current command.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        public static int targetFrameRate = -1;
        public static bool QuitRequested;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        internal static void ResetState()
        {
            targetFrameRate = -1;
            QuitRequested = false;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }
}
