/*
 * Builds the palette of chat choices once: two emoji grid prefabs, then a text button for each
 * entry in mMgses, after which the scroll content is sized to the grid. mInited stops repeated
 * Init calls from adding duplicates, so Clear only scrolls the palette back.
 */
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameContactMsgTalkCtrl : GameView
{
	[SerializeField] ScrollRect m_ChatPrefabScroll;
	[SerializeField] GridLayoutGroup m_ChatPrefabGrid;

	bool mInited;

    List<ContactMsgTextType> mMgses = new List<ContactMsgTextType>()
    {
		ContactMsgTextType.Text_001,
        ContactMsgTextType.Text_002,
        ContactMsgTextType.Text_003,
        ContactMsgTextType.Text_004,
        ContactMsgTextType.Text_005,

		ContactMsgTextType.Text_009,
        ContactMsgTextType.Text_010,
		ContactMsgTextType.Text_011,
		ContactMsgTextType.Text_012,
		ContactMsgTextType.Text_013,
    };

    public void Init(ContactRoleData pRole)
    {
        if (mInited)
        {
            return;
        }

        mInited = true;

		CCLoad.LoadGameObject("ContactRecord/msg_emoji_grid_001", m_ChatPrefabGrid.transform, true);
		CCLoad.LoadGameObject("ContactRecord/msg_emoji_grid_002", m_ChatPrefabGrid.transform, true);

		mMgses.ForEach(msg =>
        {
            GameContactMsgTalkTextButton.Create(msg, m_ChatPrefabGrid.transform);
        });

		float tCellHeight = m_ChatPrefabGrid.cellSize.y + m_ChatPrefabGrid.spacing.y;
        // Height is child count times row pitch, for example two emoji grids and ten texts make 12
        // rows; it counts any children already in the grid.
        float tHeight = m_ChatPrefabGrid.transform.childCount * tCellHeight;
        m_ChatPrefabScroll.content.SetHeight(tHeight);
    }

    public void Clear()
    {
		// Returns the palette to a fixed local y of 185 rather than rebuilding it.
		m_ChatPrefabScroll.content.SetLocal_Y(185f);
    }
}
