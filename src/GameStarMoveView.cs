/*
 * Each frame copies targetTrans's local x and y onto this object with z 0, and does nothing while
 * unset.
 */
using UnityEngine;

public class GameStarMoveView : MonoBehaviour
{
    public Transform targetTrans;
    // Update is called once per frame
    void Update()
    {
        if (targetTrans != null)
        {
            transform.localPosition = new Vector3(targetTrans.localPosition.x, targetTrans.localPosition.y, 0);
        }
    }
}
