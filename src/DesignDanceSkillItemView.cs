/*
 * A component holding the skating type of one design-dance skill item.
 */
using UnityEngine;

public class DesignDanceSkillItemView : MonoBehaviour
{
    public SkatingType skatingType;
}
