/*
 * Each layer id gets its own texture, made on the first read of CurrentLayerTexture and kept until
 * ResetCurrentLayer or Reset destroys it. Callers set the brush, pattern, optional mask and mode,
 * choose a layer, then call Paint for each stroke point and PaintEnd at its end. Paint writes
 * pixels back with SetPixels32 but never calls Apply.
 */
using System.Collections.Generic;
using RenreRia.MakeupSalon;
using UnityEngine;

// Paints into one texture per canvas layer: each stamp of the brush is clipped by the step's canvas mask
// and filled by its pattern (stretched over the canvas); in erase mode the stamp takes paint away.
public class TallenorMakeupPaintKit
{
    // side of each layer's texture in pixels; brush sizes are in these pixels
    public const int CanvasSize = 512;

    private Dictionary<int, Texture2D> mLayers = new Dictionary<int, Texture2D>();
    private int mCurrentLayer;
    private bool mPainting;
    private Vector2 mLastPoint;

    public bool IsEraseMode { get; set; }
    public MakeupStepType CurrentStepType { get; set; }
    public TallenorMakeupMask CurrentPaintMask { get; set; }
    public TallenorMakeupPattern CurrentPattern { get; set; }
    public TallenorMakeupBrush CurrentBrush { get; set; }

    public Texture2D CurrentLayerTexture
    {
        get
        {
            Texture2D tLayer;
            if (!mLayers.TryGetValue(mCurrentLayer, out tLayer))
            {
                tLayer = new Texture2D(CanvasSize, CanvasSize);
                // A zeroed Color32 array is transparent black, so a new layer holds no paint.
                tLayer.SetPixels32(new Color32[CanvasSize * CanvasSize]);
                mLayers[mCurrentLayer] = tLayer;
            }
            return tLayer;
        }
    }

    public bool HavePaint
    {
        // Reading this creates the layer if it is absent, then scans all 262144 pixels for any
        // alpha above 0.
        get { return System.Array.Exists(CurrentLayerTexture.GetPixels32(), tPixel => tPixel.a > 0); }
    }

    public void SetCurrentCanvasLayer(int layerId)
    {
        mCurrentLayer = layerId;
        // Ends the stroke, so the next Paint does not join a point from the other layer.
        mPainting = false;
    }

    // Stamps the brush at the texture point; a stroke goes on from its last point, one stamp per brush spacing.
    public void Paint(Vector2 uv)
    {
        // CurrentBrush must be set before Paint; a null CurrentPaintMask means no clipping.
        TallenorMakeupBrushInfo tBrush = new TallenorMakeupBrushInfo(CurrentBrush.Mask, CurrentPattern != null ? CurrentPattern.Pattern : null);
        tBrush.BrushSize = CurrentBrush.Size;
        Texture2D tMask = CurrentPaintMask != null ? CurrentPaintMask.Mask : null;
        Color32[] tMaskPixels = tMask != null ? tMask.GetPixels32() : null;
        Color32[] tPixels = CurrentLayerTexture.GetPixels32();

        // For example, uv (0.5, 0.25) becomes canvas pixel (256, 128).
        Vector2 tPoint = uv * CanvasSize;
        Vector2 tFrom = mPainting ? mLastPoint : tPoint;
        // A new stroke stamps once at the point. Otherwise, with a spacing of 20, a 50-pixel move
        // gives ceil(2.5) = 3 stamps, at a third, two thirds and the end; i starts at 1 because
        // the previous call already stamped tFrom.
        int tSteps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(tFrom, tPoint) / tBrush.BrushMaxPointSpacing));
        for (int i = 1; i <= tSteps; i++)
        {
            Stamp(tPixels, tBrush, tMask, tMaskPixels, tFrom + (tPoint - tFrom) * ((float)i / tSteps));
        }
        CurrentLayerTexture.SetPixels32(tPixels);
        mLastPoint = tPoint;
        mPainting = true;
    }

    private void Stamp(Color32[] pPixels, TallenorMakeupBrushInfo pBrush, Texture2D pMask, Color32[] pMaskPixels, Vector2 pCenter)
    {
        // The stamp is a square of side ceil(size) around the centre, so size 10 at x 50 covers
        // columns 45 to 54.
        int tSize = Mathf.CeilToInt(pBrush.BrushSize);
        int tLeft = Mathf.RoundToInt(pCenter.x - tSize * 0.5f);
        int tBottom = Mathf.RoundToInt(pCenter.y - tSize * 0.5f);
        for (int by = 0; by < tSize; by++)
        {
            int y = tBottom + by;
            for (int bx = 0; bx < tSize && y >= 0 && y < CanvasSize; bx++)
            {
                int x = tLeft + bx;
                if (x < 0 || x >= CanvasSize)
                    continue;

                // the brush shape is scaled to its size; the canvas mask and the pattern cover the whole canvas
                float tAlpha = pBrush.MaskPoints[by * pBrush.BrushMaskHeight / tSize * pBrush.BrushMaskWidth + bx * pBrush.BrushMaskWidth / tSize] / 255f;
                if (pMask != null)
                    tAlpha *= pMaskPixels[y * pMask.height / CanvasSize * pMask.width + x * pMask.width / CanvasSize].a / 255f;
                Color32 tPattern = pBrush.BrushPatternPixels[y * pBrush.BrushPatternHeight / CanvasSize * pBrush.BrushPatternWidth + x * pBrush.BrushPatternWidth / CanvasSize];
                Color32 tPixel = pPixels[y * CanvasSize + x];
                if (IsEraseMode)
                {
                    // Erasing lowers only alpha: alpha 200 under tAlpha 0.25 becomes 150.
                    tPixel.a = (byte)(tPixel.a * (1f - tAlpha));
                }
                else
                {
                    tAlpha *= tPattern.a / 255f;
                    // Starting from transparent black, pattern red 200 at 0.5 gives red 100 and
                    // alpha 128.
                    tPixel = new Color32(Mix(tPixel.r, tPattern.r, tAlpha), Mix(tPixel.g, tPattern.g, tAlpha), Mix(tPixel.b, tPattern.b, tAlpha), Mix(tPixel.a, 255, tAlpha));
                }
                pPixels[y * CanvasSize + x] = tPixel;
            }
        }
    }

    private static byte Mix(byte pFrom, byte pTo, float pAmount)
    {
        return (byte)Mathf.RoundToInt(pFrom + (pTo - pFrom) * pAmount);
    }

    public void PaintEnd()
    {
        mPainting = false;
    }

    public void ResetCurrentLayer()
    {
        if (mLayers.ContainsKey(mCurrentLayer))
            Object.Destroy(mLayers[mCurrentLayer]);
        // The next read of CurrentLayerTexture makes a fresh blank layer for this id.
        mLayers.Remove(mCurrentLayer);
        mPainting = false;
    }

    public void Reset()
    {
        foreach (Texture2D tLayer in mLayers.Values)
            Object.Destroy(tLayer);
        mLayers.Clear();
        mPainting = false;
    }
}
