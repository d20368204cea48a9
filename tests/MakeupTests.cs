using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using Xunit;

public class MakeupTests
{
    static Texture2D Filled(int size, Color32 color)
    {
        Texture2D tex = new Texture2D(size, size);
        Color32[] pixels = tex.GetPixels32();
        for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        tex.SetPixels32(pixels);
        return tex;
    }

    static Color32 Pixel(TallenorMakeupPaintKit kit, Vector2 uv)
    {
        int size = TallenorMakeupPaintKit.CanvasSize;
        return kit.CurrentLayerTexture.GetPixels32()[(int)(uv.y * size) * size + (int)(uv.x * size)];
    }

    [Fact]
    public void SetupBuildsTheStepOfEachCategoryFromTheTable()
    {
        IInjectionBinder binder = Host.Boot();
        GameMakeupController controller = binder.GetInstance<GameMakeupController>();
        Transform target = new GameObject("head").transform;
        controller.SetMakeupTarget(target, null);
        controller.SetMakeupEyeShadowTarget(target, null);
        controller.SetMakeupEyeLashTarget(target, null);
        controller.SetMakeupPaintingTarget(target, "_DetailTex");
        controller.SetNailTarget(target);
        Texture2D pattern = new Texture2D(4, 4);
        GameMakeupSetupSignal setup = binder.GetInstance<GameMakeupSetupSignal>();

        var table = new (AssetCategoryType category, MakeupStepType step, int layer, string mask, float size, System.Func<MakeupStepData> data, TallenorMakeupPaintKit kit)[]
        {
            (AssetCategoryType.Makeup_Lipstick, MakeupStepType.LipStick, 1, "lipstick_mask", 50, () => controller.mCurrMakeupStepData, controller.mMakeupKit),
            (AssetCategoryType.Makeup_Lipgloss, MakeupStepType.LipGloss, 1, "lipstick_mask", 50, () => controller.mCurrMakeupStepData, controller.mMakeupKit),
            (AssetCategoryType.Makeup_Cheek, MakeupStepType.Cheek, 2, "cheek_mask", 100, () => controller.mCurrMakeupStepData, controller.mMakeupKit),
            (AssetCategoryType.Makeup_Eyeline, MakeupStepType.EyeLine, 4, "eyeline_mask", 65, () => controller.mCurrEyeShadowMakeupStepData, controller.mMakeupEyeShadowKit),
            (AssetCategoryType.Makeup_EyeShadow, MakeupStepType.EyeShadow, 3, "eyeshadow_mask", 65, () => controller.mCurrEyeShadowMakeupStepData, controller.mMakeupEyeShadowKit),
            (AssetCategoryType.Makeup_Eyelash, MakeupStepType.Eyelash, 7, "eyelash_mask", 100, () => controller.mCurrEyeLashMakeupStepData, controller.mMakeupEyeLashKit),
            (AssetCategoryType.Makeup_Painting, MakeupStepType.painting, 2, "painting_mask", 100, () => controller.mCurrPaintingMakeupStepData, controller.mMakeupPaintingKit),
            (AssetCategoryType.Nail_Polish, MakeupStepType.Nail_Polish, 8, "nail_polish_mask", 65, () => controller.mCurrNailStepData, controller.mNailKit),
        };
        foreach (var row in table)
        {
            setup.Dispatch(row.category, pattern);
            MakeupStepData data = row.data();
            Assert.Equal(row.step, data.stepType);
            Assert.Equal(row.layer, data.layerId);
            Assert.Equal(row.mask, data.canvasMask.name);
            Assert.Equal("brush", data.brushMask.name);
            Assert.Same(pattern, data.patternMask);
            Assert.Equal(row.step, row.kit.CurrentStepType);
            Assert.Equal(row.size, row.kit.CurrentBrush.Size);
        }

        // a category with no row changes nothing
        MakeupStepData lips = controller.mCurrMakeupStepData;
        setup.Dispatch(AssetCategoryType.Makeup_Eyebrow, new Texture2D(4, 4));
        Assert.Same(lips, controller.mCurrMakeupStepData);
        Assert.Equal(MakeupStepType.Cheek, controller.mMakeupKit.CurrentStepType);
    }

    [Fact]
    public void PaintStampsTheBrushClippedByTheMaskAndFilledByThePattern()
    {
        TallenorMakeupPaintKit kit = new TallenorMakeupPaintKit();
        kit.SetCurrentCanvasLayer(1);
        // the mask shuts the top half of the canvas
        Texture2D mask = Filled(8, new Color32(255, 255, 255, 255));
        Color32[] maskPixels = mask.GetPixels32();
        for (int i = 32; i < 64; i++) maskPixels[i] = new Color32(0, 0, 0, 0);
        mask.SetPixels32(maskPixels);
        kit.CurrentPaintMask = new TallenorMakeupMask(mask);
        kit.CurrentPattern = new TallenorMakeupPattern(Filled(4, new Color32(200, 10, 20, 255)), TallenorMakeupPattern.FillMode.CanvasArea);
        kit.CurrentBrush = new TallenorMakeupBrush(null) { Size = 60 };
        Assert.False(kit.HavePaint);

        kit.Paint(new Vector2(0.25f, 0.45f));
        Color32 hit = Pixel(kit, new Vector2(0.25f, 0.45f));
        Assert.Equal(new Color32(200, 10, 20, 255), hit);
        Assert.Equal(0, Pixel(kit, new Vector2(0.25f, 0.505f)).a);  // inside the brush but masked
        Assert.Equal(0, Pixel(kit, new Vector2(0.25f, 0.38f)).a);  // outside the brush
        Assert.True(kit.HavePaint);

        // a stroke joins its points; PaintEnd ends it
        kit.Paint(new Vector2(0.75f, 0.45f));
        Assert.Equal(255, Pixel(kit, new Vector2(0.5f, 0.45f)).a);
        kit.PaintEnd();
        kit.Paint(new Vector2(0.25f, 0.1f));
        kit.Paint(new Vector2(0.75f, 0.1f));
        kit.PaintEnd();
        kit.Paint(new Vector2(0.25f, 0.3f));
        Assert.Equal(255, Pixel(kit, new Vector2(0.5f, 0.1f)).a);
        kit.PaintEnd();
        kit.Paint(new Vector2(0.75f, 0.3f));
        Assert.Equal(0, Pixel(kit, new Vector2(0.5f, 0.3f)).a);

        // layers are apart; erasing takes paint away; a reset clears the layer
        kit.SetCurrentCanvasLayer(2);
        Assert.False(kit.HavePaint);
        kit.SetCurrentCanvasLayer(1);
        kit.IsEraseMode = true;
        kit.Paint(new Vector2(0.25f, 0.45f));
        kit.PaintEnd();
        Assert.Equal(0, Pixel(kit, new Vector2(0.25f, 0.45f)).a);
        Assert.Equal(255, Pixel(kit, new Vector2(0.75f, 0.45f)).a);
        kit.ResetCurrentLayer();
        Assert.False(kit.HavePaint);
    }
}
