using UnityEngine;

public class DanceSceneButton : TabTale.GameView
{
    public void SetButtonPosition(TallenorDanceOneButtonClickData pButtonData, bool canClick, Vector3 pScoreWorldPos)
    {
        throw new System.NotImplementedException();
    }

    public void SetAnimSpeed(float speed)
    {
        throw new System.NotImplementedException();
    }
}
