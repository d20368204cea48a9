using UnityEngine;

public class CSCameraControl : MonoBehaviour
{
    public bool NORotate { get; set; } = true;

    // where the camera stands at each step of the shoot: 0 at the start, then closer after each of the first two photos
    [SerializeField]
    private Vector3[] m_StepPositions;
    private float mMoveTime = 0.5f;

    public void MoveIn(int pStep)
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, m_StepPositions[pStep], mMoveTime);
    }
}
