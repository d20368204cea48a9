/*
 * A brush shape texture fixed at construction, plus a settable Size that starts at 0.
 */
using UnityEngine;

public class TallenorMakeupBrush
{
    private Texture2D mMask;

    public float Size { get; set; }

    public Texture2D Mask
    {
        get { return mMask; }
    }

    public TallenorMakeupBrush(Texture2D pMask)
    {
        mMask = pMask;
    }
}
