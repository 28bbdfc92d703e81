// Stand-in for Unity's UnityEngine.Application and Debug: platform, paths, OpenURL and Quit; logs go to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        internal static readonly List<string> openedURLs = new List<string>();

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        // A folder of its own for each build output, so separate runs do not share saved data.
        public static string persistentDataPath { get; } = Path.Combine(Path.GetTempPath(), "unity-persistent",
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(AppContext.BaseDirectory))).Substring(0, 12));

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            openedURLs.Add(url);
        }

        // Ends the host's run: Host.Frame and Host.Run do nothing more until Host.Reset.
        public static void Quit()
        {
            Console.WriteLine("Quit");
            PlayerPrefs.Save();
            Host.quitRequested = true;
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            targetFrameRate = -1;
            openedURLs.Clear();
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
