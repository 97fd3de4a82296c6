// Stand-ins for Unity's Debug, Application, Screen, Display, Sprite (blank) and inspector attributes.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        // The same as Screen.height, as on a phone without a notch; a test may set another.
        public int systemHeight { get; set; } = Screen.height;
    }

    public class Sprite : Object
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

// LoadDataFromServer imports this namespace but uses nothing from it.
namespace UnityEngine.Networking
{
    internal static class Unused
    {
    }
}
