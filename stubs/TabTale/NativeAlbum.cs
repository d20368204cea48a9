// Stand-in for the TabTale native plugins: the device's photo album. The player picks no picture unless a test sets one.
using System;
using UnityEngine;

namespace TabTale.Plugins
{
    public static class NativeAlbum
    {
        // the picture the player picks from the album; null: none
        public static Texture2D pickedImage;

        public static void PickImage(Action<Texture2D> callback) { callback(pickedImage); }
    }
}
