/*
 * Holds a serialized array of piece drag items; InitItem reactivates the game object of every
 * entry, and Start does nothing.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.EventSystems;
using TabTale;

public class ClinicBoneControl : GameView {

    [SerializeField]
    private ClinicPieceDragItemView[] m_PieceDragItem;

    private void Start()
    {

    }

    public void InitItem()
    {
        for (int index = 0; index < m_PieceDragItem.Length; index++)
        {
           m_PieceDragItem[index].gameObject.SetActive(true);
        }
    }
     
}
