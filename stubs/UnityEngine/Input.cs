// Stand-in for UnityEngine (Unity engine): Input (keys, mouse position, touch count, mouse wheel), KeyCode
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, W = 119 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.s_Keys.Contains(key); }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
    }
}
