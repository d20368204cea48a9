using System.Collections.Generic;
using UnityEngine;

public class GameMorphController : MonoBehaviour
{
    // the face preset chosen for each design step
    public Dictionary<DesignFaceStep, int> morphValues = new Dictionary<DesignFaceStep, int>();

    public void SetMorphValue(DesignFaceStep pStep, int pIndex)
    {
        morphValues[pStep] = pIndex;
    }
}
