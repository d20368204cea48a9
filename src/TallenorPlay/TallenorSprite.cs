/*
 * Sets an Image's sprite from a Resources path and, when asked, sizes the Image to that sprite's
 * native size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TallenorPlay
{
    public static class TallenorSprite
    {
        public static void SetSprite(Image pImage, string pResPath, bool pSetNativeSize)
        {
            pImage.sprite = Resources.Load<Sprite>(pResPath);
            if (pSetNativeSize)
                pImage.SetNativeSize();
        }
    }
}
