/*
 * Holds immutable layout data for dance prompts: the local x and y positions for one-button and
 * two-button prompts, fixed by each constructor.
 */
using UnityEngine;

public class TallenorDanceOneButtonClickData
{
    public TallenorDanceOneButtonClickData(float pButtonPosX, float pButtonPosY)
    {
        ButtonPosX = pButtonPosX;
        ButtonPosY = pButtonPosY;
    }

    public float ButtonPosX { get; private set; }
    public float ButtonPosY { get; private set; }
}

/// <summary>
/// DanceSceneDoubleButton.setButtonPosition reads these as the buttons' local positions and derives
/// the flash bar from the pair.
/// </summary>
public class TallenorDanceTwoButtonClickData
{
    public TallenorDanceTwoButtonClickData(float pButton1PosX, float pButton1PosY, float pButton2PosX, float pButton2PosY)
    {
        Button1PosX = pButton1PosX;
        Button1PosY = pButton1PosY;
        Button2PosX = pButton2PosX;
        Button2PosY = pButton2PosY;
    }

    public float Button1PosX { get; private set; }
    public float Button1PosY { get; private set; }
    public float Button2PosX { get; private set; }
    public float Button2PosY { get; private set; }
}
