/*
 * Renders one chat-log row, either text or an emoji, with an avatar chosen by m_IsRight. Img_009
 * and Img_010 play short animations instead of a fixed sprite and then report a CallMsgGameVale
 * through OnCallGameEnd. The callback is read only after the animation, so assigning it right
 * after Init is still in time.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using System;
using UospSdkGui;

public class GameContactMsgRecordItemCtrl : GameView
{
    [SerializeField] Image m_RecordImage;
    [SerializeField] Text m_RecordText;
    [SerializeField] Sprite[] m_FingerGuessSprite;

    [SerializeField] List<Sprite> m_SieveVagueSprite;
    [SerializeField] List<Sprite> m_SieveClearSprite;

	[SerializeField] Image m_BGImage;
	[SerializeField] Image m_HeadImage;

	[SerializeField] bool m_IsRight;

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    public Action<CallMsgGameVale> OnCallGameEnd;

    public void Init(string pText)
    {
        // Rows whose prefab has no Text assigned skip the text but still get an avatar.
        if (m_RecordText != null)
        {
            m_RecordText.text = pText;
        }

		InitAvatar();
    }

    public void Init(ContactMsgEmojiType pEmoji)
    {
        if (m_RecordImage != null)
        {
            if (pEmoji == ContactMsgEmojiType.Img_009)
            {
                m_BGImage.enabled = false;
                StartCoroutine(FingerGuess());
            }
            else if (pEmoji == ContactMsgEmojiType.Img_010)
            {
                m_BGImage.enabled = false;
                StartCoroutine(Sieve());
            }
            else
            {
                // Other emojis load "face/" plus the three-digit enum value, for example value 5
                // gives face/005.
                int tIndex = (int)pEmoji;
                string tPath = string.Format("face/{0:D3}", tIndex);
                m_RecordImage.SetSprite(tPath, false);
            }
        }

		InitAvatar();
    }

	public void InitAvatar()
	{
		if (m_IsRight)
		{
			// The right-side row downloads an avatar from the persistent data path; the left-side
			// row loads the contact head by GameContactPopup.curMsgRole, for example 3 gives
			// call_avatar/contacts_head_003.
			string tRoleIconPath = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePathForBig);
        	StartCoroutine(pluginManager.ProcessDownloadImage(tRoleIconPath, ProcessAvatarImageDownload));
		}
		else
		{
			string tIconPath = string.Format("call_avatar/contacts_head_{0:D3}", GameContactPopup.curMsgRole);
        	m_HeadImage.SetSprite(tIconPath, true);
			m_BGImage.transform.localScale = Vector3.one;
		}
	}

	void ProcessAvatarImageDownload(Texture2D pTex)
    {
        // The row may be destroyed before the download finishes, for example when the log cap
        // trims it; Unity's null check catches that.
        if (m_HeadImage == null)
			return;

        m_HeadImage.sprite = Sprite.Create(pTex, new Rect(0, 0, pTex.width, pTex.height), Vector2.one * 0.5f);
		m_BGImage.transform.localScale = Vector3.one;
    }

    IEnumerator FingerGuess()
    {
        // The integer Range excludes the top, so this gives 7, 8 or 9. The loop shows tRandom+1
        // frames cycling through three sprites, and the result matches the last frame: 8 ends on
        // index 2, which means Scissors.
        int tRandom = UnityEngine.Random.Range(7, 10);
        int tIndex = 0;

        while (tIndex <= tRandom)
        {
            m_RecordImage.sprite = m_FingerGuessSprite[tIndex % 3];
            tIndex++;
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.2f);
        
        if (OnCallGameEnd != null)
        {
            CallMsgGameVale tValue = CallMsgGameVale.Stone;
            if (tRandom % 3 == 1)
            {
             tValue = CallMsgGameVale.Cloth;   
            }
            else if (tRandom % 3 == 2)
            {
             tValue = CallMsgGameVale.Scissors;   
            }
            OnCallGameEnd(tValue);
        }
    }

    IEnumerator Sieve()
    {
        int tIndex = 0;

        while (tIndex < m_SieveVagueSprite.Count)
        {
            m_RecordImage.sprite = m_SieveVagueSprite[tIndex];
            tIndex++;

            yield return new WaitForSeconds(0.1f);
        }

        // After the blurred frames, a random clear sprite is shown, and the reported value is its
        // index plus one, for example index 3 reports 4.
        int tSpriteIndex = UnityEngine.Random.Range(0, m_SieveClearSprite.Count);
        m_RecordImage.sprite = m_SieveClearSprite[tSpriteIndex];

        yield return new WaitForSeconds(0.2f);
        
        if (OnCallGameEnd != null)
        {
            OnCallGameEnd((CallMsgGameVale) (tSpriteIndex + 1));
        }
    }
}
