using UnityEngine;

public class CSCameraControl : MonoBehaviour
{
    public bool NORotate { get; set; } = true;

    public void MoveIn(int pStep)
    {
        throw new System.NotImplementedException();
    }
}
