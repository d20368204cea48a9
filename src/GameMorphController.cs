using UnityEngine;

public class GameMorphController : MonoBehaviour
{
    public void SetMorphValue(DesignFaceStep pStep, int pIndex)
    {
        throw new System.NotImplementedException();
    }
}
