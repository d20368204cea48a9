// Stand-in for UnityEngine (Unity engine): Resources (JSON assets), ScriptableObject, TextAsset
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    // A text file in Resources (here a .json file read as text).
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            return AssetLoader.Load(path, type, s_Cache);
        }

        // Cached assets stay loaded until Reset; there is nothing else to free.
        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object assetToUnload) { }

        internal static void ClearCache() { s_Cache.Clear(); }
    }
}
