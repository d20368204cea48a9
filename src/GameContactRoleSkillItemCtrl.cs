/*
 * One star of a skill rating, whose sibling index picks a 2-point band. A level at or above the
 * band's end shows it full, a level inside the band shows it half, and a level at or below the
 * start leaves it empty; for example, level 5 fills stars 0 and 1 and half-fills star 2.
 */
using UnityEngine;

public class GameContactRoleSkillItemCtrl : MonoBehaviour
{
    /////////////////////////////////////
    //Zone Attribute
    [SerializeField]
    private GameObject m_Empty;
    [SerializeField]
    private GameObject m_Half;
    [SerializeField]
    private GameObject m_Full;

    private float mSkillIndexSpacing = 2;

    private void Awake()
    {
        m_Half.SetActive(false);
        m_Full.SetActive(false);
    }

    public void Init(float tIndex)
    {
        float tMin = transform.GetSiblingIndex() * mSkillIndexSpacing;
        float tMax = (transform.GetSiblingIndex() + 1) * mSkillIndexSpacing;
        // Both overlays are reset first, so a lower level on a later Init clears the earlier
        // state.
        m_Half.SetActive(false);
        m_Full.SetActive(false);

        if (tIndex >= tMax)
        {
            m_Full.SetActive(true);
        }
        else if (tIndex > tMin)
        {
            m_Half.SetActive(true);
        }
    }
}
