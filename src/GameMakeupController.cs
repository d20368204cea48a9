/*
 * Holds, for each makeup area (face, eyeshadow, eyelash, painting, nail, spa), the painted mesh,
 * its paint kit and the current step. A Set…Target call stores the mesh, gives it a MeshCollider
 * for the brush ray and makes a fresh kit, while the spa takes the caller's kit instead. The
 * matching Set…Data call then loads a step into that kit, so the target must be set before the
 * data. Brush sizes can only be changed once a step has given the kit a brush. ClearMakeupData,
 * ClearMakupDataAssets and Clean drop these references at different depths.
 */
using UnityEngine;

public class GameMakeupController
{
    // paint kits: face (lips layer 1, cheek layer 2), eyes (eyeshadow 3, eyeline 4), eyelash, painting, spa
    public TallenorMakeupPaintKit mMakeupKit;
    public TallenorMakeupPaintKit mMainMakeupKit;
    public TallenorMakeupPaintKit mMakeupEyeShadowKit;
    public TallenorMakeupPaintKit mMakeupEyeLashKit;
    public TallenorMakeupPaintKit mMakeupPaintingKit;
    public TallenorMakeupPaintKit mSpaKit;
    public TallenorMakeupPaintKit mNailKit;

    public MakeupStepData mCurrMakeupStepData;
    public MakeupStepData mCurrEyeShadowMakeupStepData;
    public MakeupStepData mCurrEyeLashMakeupStepData;
    public MakeupStepData mCurrPaintingMakeupStepData;
    public MakeupStepData mCurrNailStepData;

    public Transform MakeupTargetTrans { get; set; }
    public Transform MakeupEyeShadowTarget { get; set; }
    public Transform MakeupEyeLashTarget { get; set; }
    public Transform MakeupPaintingTarget { get; set; }
    public Transform SpaTargetTrans { get; set; }
    public Transform NailTarget { get; set; }

    public TallenorMakeupPaintKit MakeupKit
    {
        get { return mMakeupKit; }
    }

    /// <summary>
    /// Each call replaces the kit with a new one, so the earlier kit, with its step settings and
    /// brush, is dropped.
    /// </summary>
    public void SetMakeupTarget(Transform pTarget, string pMaterialProperty)
    {
        MakeupTargetTrans = pTarget;
        AddCollider(pTarget);
        mMakeupKit = new TallenorMakeupPaintKit();
    }

    public void SetMakeupPaintingTarget(Transform pTarget, string pMaterialProperty)
    {
        MakeupPaintingTarget = pTarget;
        AddCollider(pTarget);
        mMakeupPaintingKit = new TallenorMakeupPaintKit();
    }

    public void SetMakeupEyeShadowTarget(Transform pTarget, string pMaterialProperty)
    {
        MakeupEyeShadowTarget = pTarget;
        AddCollider(pTarget);
        mMakeupEyeShadowKit = new TallenorMakeupPaintKit();
    }

    public void SetMakeupEyeLashTarget(Transform pTarget, string pMaterialProperty)
    {
        MakeupEyeLashTarget = pTarget;
        AddCollider(pTarget);
        mMakeupEyeLashKit = new TallenorMakeupPaintKit();
    }

    public void SetNailTarget(Transform pTarget)
    {
        NailTarget = pTarget;
        AddCollider(pTarget);
        mNailKit = new TallenorMakeupPaintKit();
    }

    /// <summary>
    /// Unlike the other targets, the spa keeps the kit it is given, so ResetSpa and
    /// ResetCurrentStepType act on the caller's kit.
    /// </summary>
    public void SetSpaTarget(Transform pTarget, TallenorMakeupPaintKit pKit)
    {
        SpaTargetTrans = pTarget;
        AddCollider(pTarget);
        mSpaKit = pKit;
    }

    // the brush's ray finds the painted mesh by its mesh collider
    private static void AddCollider(Transform pTarget)
    {
        // Checked first so that setting the same mesh as target again does not stack a second
        // collider.
        if (pTarget.GetComponent<MeshCollider>() == null)
            pTarget.gameObject.AddComponent<MeshCollider>();
    }

    /// <summary>
    /// The kit is used straight away, so SetMakeupTarget must have run first.
    /// </summary>
    public void SetMakeupData(MakeupStepData pData)
    {
        mCurrMakeupStepData = pData;
        SetKitStep(mMakeupKit, pData);
    }

    public void SetMakeupEyeShadowData(MakeupStepData pData)
    {
        mCurrEyeShadowMakeupStepData = pData;
        SetKitStep(mMakeupEyeShadowKit, pData);
    }

    public void SetMakeupEyeLashData(MakeupStepData pData)
    {
        mCurrEyeLashMakeupStepData = pData;
        SetKitStep(mMakeupEyeLashKit, pData);
    }

    public void SetMakeupPaintingData(MakeupStepData pData)
    {
        mCurrPaintingMakeupStepData = pData;
        SetKitStep(mMakeupPaintingKit, pData);
    }

    /// <summary>
    /// GameNailDragToolView paints only while this step is non-null, so setting it is what lets
    /// nail strokes start.
    /// </summary>
    public void SetNailData(MakeupStepData pData)
    {
        mCurrNailStepData = pData;
        SetKitStep(mNailKit, pData);
    }

    /// <summary>
    /// Erase mode is switched off first so a new step always begins by painting; then the step's
    /// type, canvas layer, mask, pattern with its fill mode, and brush are installed.
    /// </summary>
    private void SetKitStep(TallenorMakeupPaintKit pKit, MakeupStepData pData)
    {
        pKit.IsEraseMode = false;
        pKit.CurrentStepType = pData.stepType;
        pKit.SetCurrentCanvasLayer(pData.layerId);
        // Mask, pattern and brush are built anew for every step, so a size set by an earlier
        // Update…BrushSize call is lost and must be applied again.
        pKit.CurrentPaintMask = new TallenorMakeupMask(pData.canvasMask);
        pKit.CurrentPattern = new TallenorMakeupPattern(pData.patternMask, pData.patternFillMode);
        pKit.CurrentBrush = new TallenorMakeupBrush(pData.brushMask);
    }

    public void UpdateBrushSize(float pSize)
    {
        mMakeupKit.CurrentBrush.Size = pSize;
    }

    public void UpdateEyeShadowBrushSize(float pSize)
    {
        mMakeupEyeShadowKit.CurrentBrush.Size = pSize;
    }

    public void UpdateEyeLashBrushSize(float pSize)
    {
        mMakeupEyeLashKit.CurrentBrush.Size = pSize;
    }

    public void UpdatePaintingBrushSize(float pSize)
    {
        mMakeupPaintingKit.CurrentBrush.Size = pSize;
    }

    public void UpdateNailBrushSize(float pSize)
    {
        mNailKit.CurrentBrush.Size = pSize;
    }

    /// <summary>
    /// The nail step is left out here; ClearMakupDataAssets clears it as well.
    /// </summary>
    public void ClearMakeupData()
    {
        mCurrMakeupStepData = null;
        mCurrEyeShadowMakeupStepData = null;
        mCurrEyeLashMakeupStepData = null;
        mCurrPaintingMakeupStepData = null;
    }

    /// <summary>
    /// Drops the face, eyeshadow, eyelash and painting targets and kits; nail and spa fields and
    /// all step data are left as they are.
    /// </summary>
    public void Clean()
    {
        MakeupTargetTrans = null;
        MakeupEyeShadowTarget = null;
        MakeupEyeLashTarget = null;
        MakeupPaintingTarget = null;
        mMakeupKit = null;
        mMainMakeupKit = null;
        mMakeupEyeShadowKit = null;
        mMakeupEyeLashKit = null;
        mMakeupPaintingKit = null;
    }

    // leaving the spa: its paint is gone and the kit is back to painting
    public void ResetSpa()
    {
        if (mSpaKit == null)
            return;
        mSpaKit.Reset();
        // Erase mode is switched off after the reset, so the next spa visit starts out painting.
        mSpaKit.IsEraseMode = false;
    }

    // drops the steps and the textures they hold
    public void ClearMakupDataAssets()
    {
        ClearMakeupData();
        mCurrNailStepData = null;
        // Runs after the step references are nulled, because Unity unloads only assets nothing
        // references; it runs asynchronously, so memory may not be freed on return.
        Resources.UnloadUnusedAssets();
    }

    public void ResetCurrentStepType()
    {
        // Sets the spa kit's step type to the enum's default (zero) value; the spa kit must have
        // been set first.
        mSpaKit.CurrentStepType = default(MakeupStepType);
    }
}
