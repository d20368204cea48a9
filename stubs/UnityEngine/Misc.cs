// Stand-in for UnityEngine (Unity engine): Random, Screen, GUI, CustomYieldInstruction, WaitUntil, WWW
using System;
using System.IO;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
        public static float value { get { return (float)s_Random.NextDouble(); } }
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_Random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The width, height and dpi are fixed values whatever the window, whereas Unity reports
        /// the real screen or window.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static float dpi { get { return 160f; } }
    }

    public static class GUI
    {
        /// <summary>
        /// This label draws nothing, whereas Unity draws the text when it is called from OnGUI.
        /// </summary>
        public static void Label(Rect position, string text) { }
    }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    // Loads local files ("file://..."); a file's texture is a blank Texture2D named after it.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string error;
        public Texture2D texture;

        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                texture = new Texture2D(4, 4) { name = Path.GetFileNameWithoutExtension(path) };
                texture.LoadImage(File.ReadAllBytes(path));
            }
            else
            {
                // a file that cannot be read gives a blank placeholder texture, as missing art does
                error = "Couldn't open file " + path;
                texture = new Texture2D(16, 16) { name = Path.GetFileNameWithoutExtension(path) };
            }
        }

        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }
}
