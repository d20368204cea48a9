/*
 * Holds a pattern texture and a fill mode from construction; only the texture is exposed, and
 * CanvasArea is the sole mode.
 */
using UnityEngine;

public class TallenorMakeupPattern
{
    public enum FillMode
    {
        CanvasArea,
    }

    private Texture2D mPattern;
    private FillMode mFillMode;

    public TallenorMakeupPattern(Texture2D pPattern, FillMode pFillMode)
    {
        mPattern = pPattern;
        mFillMode = pFillMode;
    }

    public Texture2D Pattern
    {
        get { return mPattern; }
    }
}
