/*
 * Holds one public offset vector, offsetPos, and has no behaviour of its own.
 */
using UnityEngine;

public class GamePlayerShadowController : MonoBehaviour
{
    public Vector3 offsetPos;
}
