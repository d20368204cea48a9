/*
 * Marks a GameObject with an anchor position, Middle by default, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TallenorUIAnchor : MonoBehaviour
{
    public UIAnchorPos anchorPos = UIAnchorPos.Middle;
}
