/*
 * Holds the settings for one makeup brush: size, colour, a mask read from a texture's alpha
 * channel, and a colour pattern. The mask and pattern are flattened into arrays and stored with
 * their width and height. The constructor sets the mask before the size because the default size
 * comes from the mask width. A null texture falls back to a single fully opaque mask point or a
 * single white pattern pixel.
 */
using UnityEngine;

namespace RenreRia.MakeupSalon
{
    public class TallenorMakeupBrushInfo
    {
        private float mSize;
        public float BrushSize
        {
            get { return mSize; }
            set
            {
                mSize = value;
                // Sizes below 1 are raised to 1 before the spacing is derived.
                if (mSize < 1f)
                    mSize = 1f;

                // Spacing is size / 8 above size 8 and 1 otherwise, so size 24 gives 3 and size 5
                // gives 1.
                mMaxSpacing = (mSize > 8f) ? mSize / 8f : 1f;
            }
        }

        private float mMaxSpacing;
        public float BrushMaxPointSpacing
        {
            get { return mMaxSpacing; }
        }

        private Color32 mColor;
        public Color32 BrushColor
        {
            get { return mColor; }
            set { mColor = value; }
        }

        private int mMaskWidth;
        private int mMaskHeight;
        private byte[] mMaskPoints;
        public Texture2D BrushMask
        {
            set
            {
                if (value != null)
                {
                    mMaskWidth = value.width;
                    mMaskHeight = value.height;

                    // use alpha channel as the mask points
                    Color32[] maskPixels = value.GetPixels32();
                    // There is one byte per pixel, in the row order GetPixels32 returns, so the
                    // index is row * width + column.
                    mMaskPoints = new byte[maskPixels.Length];
                    for (int i = 0; i < maskPixels.Length; i++)
                        mMaskPoints[i] = maskPixels[i].a;
                }
                else
                {
                    mMaskWidth = 1;
                    mMaskHeight = 1;
                    mMaskPoints = new byte[1] { 255 };
                }
            }
        }

        public int BrushMaskWidth
        {
            get { return mMaskWidth; }
        }

        public int BrushMaskHeight
        {
            get { return mMaskHeight; }
        }

        public byte[] MaskPoints
        {
            get { return mMaskPoints; }
        }

        private int mPatternWidth;
        private int mPatternHeight;
        private Color32[] mPatternPixels;
        public Texture2D BrushPattern
        {
            set
            {
                if (value != null)
                {
                    mPatternPixels = value.GetPixels32();
                    mPatternWidth = value.width;
                    mPatternHeight = value.height;
                }
                else
                {
                    mPatternPixels = new Color32[1] { new Color32(255, 255, 255, 255) };
                    mPatternWidth = 1;
                    mPatternHeight = 1;
                }
            }
        }

        public int BrushPatternWidth
        {
            get { return mPatternWidth; }
        }

        public int BrushPatternHeight
        {
            get { return mPatternHeight; }
        }

        public Color32[] BrushPatternPixels
        {
            get { return mPatternPixels; }
        }

        public PatternFillMode BrushPatternFillMode { get; set; }

        public enum PatternFillMode
        {
            Area,
            Point,
        }

        public TallenorMakeupBrushInfo(Texture2D pBrushMask, Texture2D pBrushPattern,
            PatternFillMode pBrushPatternFillMode = PatternFillMode.Area)
        {
            BrushMask = pBrushMask;
            BrushPattern = pBrushPattern;
            BrushPatternFillMode = pBrushPatternFillMode;

            // This uses integer division, so a 31-pixel-wide mask gives (31 + 1) / 2 = 16, and a
            // null mask of width 1 gives size 1.
            BrushSize = (BrushMaskWidth + 1) / 2;
            BrushColor = Color.gray;
        }
    }
}
