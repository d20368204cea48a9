using System.Collections.Generic;
using UnityEngine;

// Keeps, for each canvas layer, the texture points (uv) painted on it.
public class TallenorMakeupPaintKit
{
    private Dictionary<int, List<Vector2>> mLayers = new Dictionary<int, List<Vector2>>();
    private int mCurrentLayer;
    private bool mPainting;

    public bool IsEraseMode { get; set; }
    public MakeupStepType CurrentStepType { get; set; }
    public TallenorMakeupMask CurrentPaintMask { get; set; }
    public TallenorMakeupPattern CurrentPattern { get; set; }
    public TallenorMakeupBrush CurrentBrush { get; set; }

    private List<Vector2> CurrentLayer
    {
        get
        {
            List<Vector2> layer;
            if (!mLayers.TryGetValue(mCurrentLayer, out layer))
            {
                layer = new List<Vector2>();
                mLayers[mCurrentLayer] = layer;
            }
            return layer;
        }
    }

    public bool HavePaint
    {
        get { return CurrentLayer.Count > 0; }
    }

    public void SetCurrentCanvasLayer(int layerId)
    {
        mCurrentLayer = layerId;
    }

    public void Paint(Vector2 uv)
    {
        mPainting = true;
        if (!IsEraseMode)
        {
            CurrentLayer.Add(uv);
            return;
        }

        // brush size is in pixels of the canvas
        float radius = CurrentBrush.Size * 0.5f / CurrentPaintMask.Mask.width;
        CurrentLayer.RemoveAll(p => (p - uv).sqrMagnitude <= radius * radius);
    }

    public void PaintEnd()
    {
        mPainting = false;
    }

    public void ResetCurrentLayer()
    {
        CurrentLayer.Clear();
    }

    public void Reset()
    {
        mLayers.Clear();
        mPainting = false;
    }
}
