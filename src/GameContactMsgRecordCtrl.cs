/*
 * Keeps the chat log for one contact: the player's picks from the talk buttons are posted on the
 * right, and the contact answers on the left after a delay. mGirlSendCount counts player posts
 * still awaiting a reply, so in a quick burst only the last one is answered. The Img_009 and
 * Img_010 game emojis skip the normal reply; the player's roll calls OnGameFinished, which posts
 * the contact's own roll and then an automatic win or loss reply. Every post runs ResetScroll,
 * which caps the log at ten rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using UospSdkGui;

public class GameContactMsgRecordCtrl : GameView
{
	[SerializeField] ScrollRect mRecordScrollRect;
	[SerializeField] GridLayoutGroup mRecordGrid;

    [Inject]
    public SoundManager soundManager { get; set; }

	int mGirlSendCount;

    /// <summary>
    /// Pool for the single thank-you message Init posts after a gift was sent.
    /// </summary>
    List<ContactMsgTextType> mNewGiftMsg = new List<ContactMsgTextType>()
    {
        ContactMsgTextType.Text_006,
        ContactMsgTextType.Text_007,
        ContactMsgTextType.Text_008
    };

	protected override void AddListeners()
	{
		base.AddListeners();
		CocoSignals.OnContactCallTalkEmojiButtonClick.AddListener(OnEmojiClick);
		CocoSignals.OnContactCallTalkTextButtonClick.AddListener(OnTextClick);
	}

	protected override void RemoveListeners()
	{
		CocoSignals.OnContactCallTalkEmojiButtonClick.RemoveListener(OnEmojiClick);
		CocoSignals.OnContactCallTalkTextButtonClick.RemoveListener(OnTextClick);
		base.RemoveListeners();
	}

	void OnEmojiClick(ContactMsgEmojiType pType)
	{
		GameContactData.Instance.recordModel.msgSendTimes++;
		mGirlSendCount++;
		AddEmoji(pType, false);
		// Game emojis get no BotTakl; their pending count is decremented by OnGameFinished
		// instead.
		if (pType != ContactMsgEmojiType.Img_009 && pType != ContactMsgEmojiType.Img_010)
		{
			StartCoroutine(BotTakl(typeof(ContactMsgEmojiType), (int)pType));
		}
	}

	void OnTextClick(ContactMsgTextType pText)
	{
		GameContactData.Instance.recordModel.msgSendTimes++;
		mGirlSendCount++;
		AddText(pText, false);
		StartCoroutine(BotTakl(typeof(ContactMsgTextType), (int)pText));
	}

	public GameContactMsgRecordItemCtrl AddEmoji(ContactMsgEmojiType pType, bool pIsLeft)
	{
		string tPrefabPath = pIsLeft ? "ContactRecord/record_left_emoji" : "ContactRecord/record_right_emoji";
		GameContactMsgRecordItemCtrl tEmojiText = CCLoad.Load<GameContactMsgRecordItemCtrl>(tPrefabPath, mRecordGrid.transform);
		tEmojiText.Init(pType);
		// Only the player's own game emoji reports its result here; the contact's emoji gets its
		// callback in OnGameFinished.
		if (pType == ContactMsgEmojiType.Img_009 || pType == ContactMsgEmojiType.Img_010)
		{
			if (!pIsLeft)
			{
				tEmojiText.OnCallGameEnd = pValue => { OnGameFinished(pValue); };
			}
		}

		ResetScroll();
		return tEmojiText;
	}

	public GameContactMsgRecordItemCtrl AddText(ContactMsgTextType pText, bool pIsLeft)
	{
		string tPrefabPath = pIsLeft ? "ContactRecord/record_left_text" : "ContactRecord/record_right_text";
		GameContactMsgRecordItemCtrl tEmojiText = CCLoad.Load<GameContactMsgRecordItemCtrl>(tPrefabPath, mRecordGrid.transform);
		tEmojiText.Init(pText.MsgTextLanguage());

		ResetScroll();
		return tEmojiText;
	}

	void ResetScroll()
	{
	    soundManager.PlaySound(CustomSoundMapping.Map.contactMsg);
		int tCount = mRecordGrid.transform.childCount;
		// Trims the oldest rows until ten remain; unparenting first makes childCount drop at once,
		// because Destroy takes effect later.
		while (tCount > 10)
		{
			Transform tTrans = mRecordGrid.transform.GetChild(0);
			tTrans.parent = null;
			Destroy(tTrans.gameObject);
			tCount = mRecordGrid.transform.childCount;
		}
		// For example, cell height 100 plus spacing 10 with ten rows gives height 1100, the grid
		// goes to 1105, and the content slides to -110 over 0.3 s.
		float cellsize = mRecordGrid.cellSize.y + mRecordGrid.spacing.y;
		float tHeight = cellsize * tCount;
		mRecordGrid.gameObject.transform.SetLocal_Y(tHeight + 5f);
		mRecordScrollRect.content.SetHeight(tHeight);
		// Cancels any running tween so rapid posts do not leave two moves fighting.
		LeanTween.cancel(mRecordScrollRect.content.gameObject);
		LeanTween.moveLocalY(mRecordScrollRect.content.gameObject, -cellsize, 0.3f);
	}
	
	/// <summary>
	/// If two texts are sent within a second, the count is 2, the first coroutine drops it to 1 and
	/// quits, and the second reaches 0 and replies to the newer text.
	/// </summary>
	IEnumerator BotTakl(Type pType, int tIndex)
	{
		yield return new WaitForSeconds(1f);
		mGirlSendCount--;
		if (mGirlSendCount != 0)
		{
			yield break;
		}

		if (pType.Equals(typeof(ContactMsgEmojiType)))
		{
			ContactMsgEmojiType tImgIndex = ((ContactMsgEmojiType)tIndex).ImgReply();
			AddEmoji(tImgIndex, true);
		}
		else if (pType.Equals(typeof(ContactMsgTextType)))
		{
			Pair<Type, int> tReplyTypeResult = ((ContactMsgTextType)tIndex).TextReply();
			// A null TextReply means this text gets no answer.
			if (tReplyTypeResult == null)
			{
				yield break;
			}
			if (tReplyTypeResult.First.Equals(typeof(ContactMsgEmojiType)))
			{
				AddEmoji((ContactMsgEmojiType)tReplyTypeResult.Second, true);
			}
			else if (tReplyTypeResult.First.Equals(typeof(ContactMsgTextType)))
			{
				AddText((ContactMsgTextType)tReplyTypeResult.Second, true);
			}
		}
	}

	IEnumerator BotFailTaklAuto(ContactMsgEmojiType pType = ContactMsgEmojiType.None)
	{
		// The contact's auto reply is skipped if the player posted during the 0.2 s wait.
		yield return new WaitForSeconds(0.2f);
		if (mGirlSendCount != 0)
		{
			yield break;
		}
		AddEmoji(pType, true);
	}

	IEnumerator BotSuccessTaklAuto(ContactMsgEmojiType pType = ContactMsgEmojiType.None)
	{
		yield return new WaitForSeconds(0.2f);
		if (mGirlSendCount != 0)
		{
			yield break;
		}
		// About one time in three the contact answers with Text_014 instead of the result emoji.
		if (UnityEngine.Random.value < 0.33f)
		{
			AddText(ContactMsgTextType.Text_014, true);
		}
		else
		{
			AddEmoji(pType, true);
		}
	}

	public void Init(ContactRoleData pRole)
	{
		if (pRole.hadNewGiftMsg)
		{
			// The flag is cleared and saved right away, so the thank-you message is posted only
			// once.
			pRole.hadNewGiftMsg = false;
		    AddText(mNewGiftMsg.GetRandomItem(), true);
			GameContactData.Instance.Save();
		}
	}

	public void Clear()
	{
		// Resets the pending count, empties the log and resizes the content; ResetScroll also
		// plays the message sound here.
		mGirlSendCount = 0;
		mRecordGrid.transform.RemoveAllChildren();
		ResetScroll();
	}

	public void OnGameFinished(CallMsgGameVale pValue)
	{
		// Counts down the player's game post; if the player has posted since, the contact does not
		// roll.
		mGirlSendCount--;
		if (mGirlSendCount != 0)
		{
			return;
		}
		GameContactMsgRecordItemCtrl tEmojiText = CCLoad.Load<GameContactMsgRecordItemCtrl>("ContactRecord/record_left_emoji", mRecordGrid.transform);
		ContactMsgEmojiType tContactTalkType = ContactMsgEmojiType.Img_009;
		// Result values up to 6 are answered with Img_010, larger ones with Img_009.
		if ((int)pValue <= 6)
		{
			tContactTalkType = ContactMsgEmojiType.Img_010;
		}
		tEmojiText.Init(tContactTalkType);
		ResetScroll();

		// A tie produces no reply; otherwise gameResult picks the reply emoji and BotResult
		// chooses the success or failure reply.
		tEmojiText.OnCallGameEnd = (CallMsgGameVale val) =>
		{
			if (pValue == val)
			{
				return;
			}

			tContactTalkType = tContactTalkType.gameResult(pValue, val);
			bool tResult = pValue.BotResult(val);
			if (tResult)
			{
				StartCoroutine(BotSuccessTaklAuto(tContactTalkType));
			}
			else
			{
				StartCoroutine(BotFailTaklAuto(tContactTalkType));
			}
		};
	}
}
