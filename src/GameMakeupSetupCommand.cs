/*
 * Turns a makeup category into brush, mask and layer settings for GameMakeupController. Execute
 * fills a new MakeupStepData in a switch on targetCategoryType and passes it to one of five
 * controller setters. A second dispatch on the same category then sends brushSize to one of five
 * brush-size setters. updateBrushSize, brushSize and brushTexture carry values from the switch to
 * that second step. Categories outside the switch send no step data.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using TabTale;

public class GameMakeupSetupCommand : Command
{
    /// <summary>
    /// Set by the switch: 50 for lipstick and lipgloss, 65 for eye line, eye shadow and nail
    /// polish, 100 for cheek, eyelash and painting.
    /// </summary>
    private float brushSize;
    /// <summary>
    /// Loaded from "brush/brush" in every case; only the first four cases reuse it as brush and
    /// erase mask, the rest load the same path again.
    /// </summary>
    private Texture2D brushTexture;
    /// <summary>
    /// Set true by every case of the switch and read only by the brush-size step after it.
    /// </summary>
    private bool updateBrushSize;

    /// <summary>
    /// Selects the switch case and, after it, the brush-size setter.
    /// </summary>
    [Inject] public AssetCategoryType targetCategoryType { set; get; }
    /// <summary>
    /// Becomes patternMask in every case.
    /// </summary>
    [Inject] public Texture2D targetTexture { set; get; }
    [Inject] public GameMakeupController makeupController { set; get; }
    public override void Execute()
    {
        // A fresh step object per execution, so nothing set for one category carries into the
        // next.
        MakeupStepData stepData = new MakeupStepData();
        switch (targetCategoryType)
        {
            // Lipstick and lipgloss differ only in stepType: both use layer 1, brush size 50 and
            // "brush/lipstick_mask".
            case AssetCategoryType.Makeup_Lipstick:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 50;
                stepData.stepType = MakeupStepType.LipStick;
                // Layer ids across the cases: 1 lips, 2 cheek and painting, 3 eye shadow, 4 eye
                // line, 7 eyelash, 8 nail polish.
                stepData.layerId = 1;
                stepData.brushMask = brushTexture;
                stepData.eraseMask = brushTexture;
                stepData.canvasMask = Resources.Load("brush/lipstick_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                // SetMakeupData receives lipstick, lipgloss and cheek; the other categories go to
                // their own setters.
                makeupController.SetMakeupData(stepData);
                break;
            case AssetCategoryType.Makeup_Lipgloss:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 50;
                stepData.stepType = MakeupStepType.LipGloss;
                stepData.layerId = 1;
                stepData.brushMask = brushTexture;
                stepData.eraseMask = brushTexture;
                stepData.canvasMask = Resources.Load("brush/lipstick_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                makeupController.SetMakeupData(stepData);
                break;
            case AssetCategoryType.Makeup_Cheek:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 100;
                stepData.stepType = MakeupStepType.Cheek;
                stepData.layerId = 2;
                stepData.brushMask = brushTexture;
                stepData.eraseMask = brushTexture;
                stepData.canvasMask = Resources.Load("brush/cheek_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                makeupController.SetMakeupData(stepData);
                break;

            case AssetCategoryType.Makeup_Eyeline:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 65;
                stepData.stepType = MakeupStepType.EyeLine;
                stepData.layerId = 4;
                stepData.brushMask = brushTexture;
                stepData.eraseMask = brushTexture;
                stepData.canvasMask = Resources.Load("brush/eyeline_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                // Eye line is routed through the eye-shadow setter even though its stepType is
                // EyeLine.
                makeupController.SetMakeupEyeShadowData(stepData);
                break;

            case AssetCategoryType.Makeup_EyeShadow:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 65;
                stepData.stepType = MakeupStepType.EyeShadow;
                stepData.layerId = 3;
								stepData.brushMask = Resources.Load("brush/brush") as Texture2D;
								stepData.eraseMask =  Resources.Load("brush/brush") as Texture2D;
                stepData.canvasMask = Resources.Load("brush/eyeshadow_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                makeupController.SetMakeupEyeShadowData(stepData);
                break;

            case AssetCategoryType.Makeup_Eyelash:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 100;
                stepData.stepType = MakeupStepType.Eyelash;
                stepData.layerId = 7;
                stepData.brushMask = Resources.Load("brush/brush") as Texture2D;
                stepData.eraseMask = Resources.Load("brush/brush") as Texture2D;
                stepData.canvasMask = Resources.Load("brush/eyelash_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                makeupController.SetMakeupEyeLashData(stepData);
                break;
            case AssetCategoryType.Makeup_Painting:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 100;
                stepData.stepType = MakeupStepType.painting;
                stepData.layerId = 2;
                stepData.brushMask = Resources.Load("brush/brush") as Texture2D;
                stepData.eraseMask = Resources.Load("brush/brush") as Texture2D;
                stepData.canvasMask = Resources.Load("brush/painting_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                makeupController.SetMakeupPaintingData(stepData);
                break;
            case AssetCategoryType.Nail_Polish:
                updateBrushSize = true;
                brushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
                brushSize = 65;
                stepData.stepType = MakeupStepType.Nail_Polish;
                stepData.layerId = 8;
                stepData.brushMask = Resources.Load("brush/brush") as Texture2D;
                stepData.eraseMask = Resources.Load("brush/brush") as Texture2D;
                // Nail polish is the only case whose canvas mask comes from the "Makeup/" folder
                // rather than "brush/".
                stepData.canvasMask = Resources.Load("Makeup/nail_polish_mask") as Texture2D;
                stepData.patternMask = targetTexture;
                stepData.patternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                makeupController.SetNailData(stepData);
                break;
        }
        // Branch map: Nail_Polish goes to UpdateNailBrushSize; lipstick, lipgloss and cheek to
        // UpdateBrushSize; eyelash to UpdateEyeLashBrushSize; painting to UpdatePaintingBrushSize;
        // eye shadow and eye line to UpdateEyeShadowBrushSize. Example: Makeup_Eyeline with size
        // 65 fails the nail test, is excluded by the second branch, is neither eyelash nor
        // painting, and so reaches UpdateEyeShadowBrushSize(65).
        if (updateBrushSize)
        {

            // Nail polish is tested first because the exclusion list in the next branch does not
            // name it, so it would otherwise reach UpdateBrushSize.
            if (targetCategoryType == AssetCategoryType.Nail_Polish)
            {
                makeupController.UpdateNailBrushSize(brushSize);
            }
            else if (targetCategoryType != AssetCategoryType.Makeup_EyeShadow && targetCategoryType != AssetCategoryType.Makeup_Eyeline && targetCategoryType != AssetCategoryType.Makeup_Eyelash && targetCategoryType != AssetCategoryType.Makeup_Painting)
            {
                makeupController.UpdateBrushSize(brushSize);
            }
            else if (targetCategoryType == AssetCategoryType.Makeup_Eyelash)
            {
                makeupController.UpdateEyeLashBrushSize(brushSize);
            }
            else if (targetCategoryType == AssetCategoryType.Makeup_Painting)
            {
                makeupController.UpdatePaintingBrushSize(brushSize);
            }
            else{
                makeupController.UpdateEyeShadowBrushSize(brushSize);
            }
		}

    }
}
