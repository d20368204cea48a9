/*
 * Wraps one texture, fixed at construction, whose alpha the paint kit uses for clipping.
 */
using UnityEngine;

public class TallenorMakeupMask
{
    private Texture2D mMask;

    public TallenorMakeupMask(Texture2D pMask)
    {
        mMask = pMask;
    }

    public Texture2D Mask
    {
        get { return mMask; }
    }
}
