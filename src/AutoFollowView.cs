/*
 * Each frame, moves this object to the followed transform's position plus a fixed offset, and
 * leaves it in place while nothing is followed.
 */
using UnityEngine;

public class AutoFollowView : MonoBehaviour
{
    public Transform followTrans;
    public Vector3 offsetPos;

    void Update()
    {
        if (followTrans != null)
            transform.position = followTrans.position + offsetPos;
    }
}
