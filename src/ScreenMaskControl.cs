/*
 * Blocks touches with a mask object: SetTouchEnable(false) activates it, and IsMaskPresent reports
 * whether it is active.
 */
using UnityEngine;
using TabTale;

public class ScreenMaskControl : GameView
{

    [SerializeField]
	private GameObject m_ScreenMask = null;
	public bool IsMaskPresent
	{
		get { return this.m_ScreenMask.activeSelf; }
    }
    public void SetTouchEnable(bool enable) {
        m_ScreenMask.SetActive(!enable);
    }
}
