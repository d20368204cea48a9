using UnityEngine;

public class TallenorMakeupBrush
{
    private Texture2D mMask;

    public float Size { get; set; }

    public TallenorMakeupBrush(Texture2D pMask)
    {
        mMask = pMask;
    }
}
