// Stand-in for Unity's Input (mouse and touch), fed by the host.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool pressed;
        static Touch? touch;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static int touchCount => touch.HasValue ? 1 : 0;
        /// <summary>
        /// The index is ignored, so any index gives the one touch; Unity throws for an index at or
        /// past touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;

        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            pressed = down;
        }

        public static void SetTouch(Touch? t) => touch = t;

        internal static void EndFrame() => pressed = false;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.OnReset += () =>
        {
            pressed = false;
            touch = null;
            mousePosition = Vector3.zero;
        };
    }
}
