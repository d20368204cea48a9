/*
 * A popup exposing a callback that receives a skating type.
 */
using System;
using UnityEngine;

public class ChooseSkatingModePopup : MonoBehaviour
{
    public Action<SkatingType> SkatingTypeFun;
}
