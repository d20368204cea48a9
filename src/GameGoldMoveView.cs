/*
 * One collectible pickup that the player taps or swipes to send flying to the "statesIcon" target.
 * On registration it picks a sprite for the current scene. Update then runs a timed sequence: play
 * "GoldMove", after 2.7 s start particles and periodic "GoldPunch" shakes, and 4 s later fly on
 * its own. A click, a drag over it or the timeout all call FlyToTarget. That stops the sequence
 * and, only once, tweens the pickup toward the icon while shrinking it. On arrival it dispatches
 * its value, plays a sound and destroys its parent. The shared dressCanDrag flag is cleared while
 * dragging and restored at drag end or on arrival.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;

public class GameGoldMoveView : GameView, IPointerClickHandler, IDragHandler, IEndDragHandler
{

    [SerializeField]
    private Sprite[] iconSprites;
    public bool isLeft;

    /// <summary>星团值</summary>
    public int value;
    public ParticleSystem starPar;
    /// <summary>是否正在进行飞行动画</summary>
    public bool isPlaingAni;
    private Camera uiCamera;
    /// <summary>
    /// 0 while the timed sequence runs; FlyToTarget sets 1, which stops Update from advancing it.
    /// </summary>
    private int curStatusIndex = 0;
    /// <summary>
    /// Ensures the landing sound plays at most once; FlyToTarget also sets it to suppress the
    /// sound.
    /// </summary>
    private bool isPlayDownAudio;
    //播放触摸动画的时间
    private float timeRecord;
    private bool playShakePos;
    /// <summary>
    /// Current step of PlayTargetAnimation; 3 has no case, so the sequence is then finished.
    /// </summary>
    private int playAnimStepIndex = 0;
    /// <summary>
    /// Time of the next shake, rescheduled 2 or 3 s ahead after each one.
    /// </summary>
    private float shakePosTimeRecord;
    //晃動一段時間後自動飛往目的地
    private float destoryTime = 4f;

    [Inject]
    public GameData mGameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// Called by MonoBehaviourView.
    /// </summary>
    protected override void OnRegister()
    {

        base.OnRegister();
        // Requires an object named "Camera_UI"; its camera drives the drag raycasts.
        uiCamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        SetIcon();
    }

    /// <summary>
    /// Called by MonoBehaviourView.
    /// </summary>
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }

    private void SetIcon()
    {
        // Needs at least the six scene sprites; with fewer, the sprite and its size stay as they
        // were.
        if (iconSprites.Length < 6)
        {
            return;
        }
        switch (mGameData.CurSceneID)
        {
            case GameSceneID.Dress:
                if (iconSprites[0] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[0];
                }
                break;
            case GameSceneID.HairSalon:
                if (iconSprites[1] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[1];
                }
                break;
            case GameSceneID.Clinic:
                if (iconSprites[2] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[2];
                }
                break;
            case GameSceneID.Spa:
                if (iconSprites[3] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[3];
                }
                break;
            case GameSceneID.MakeUp:
                if (iconSprites[4] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[4];
                }
                break;
            case GameSceneID.Nail:
                if (iconSprites[5] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[5];
                }
                break;
            case GameSceneID.DressBoy:
                // The seventh sprite is optional, hence the extra length check.
                if (iconSprites.Length > 6 && iconSprites[6] != null)
                {
                    GetComponent<Image>().sprite = iconSprites[6];
                }
                break;
        }
        // Scenes with no case keep their sprite but are still resized to native size.
        GetComponent<Image>().SetNativeSize();
    }

    #region  开始飞行 
    public void OnPointerClick(PointerEventData eventData)
    {
        FlyToTarget();

    }

    public void OnDrag(PointerEventData eventData)
    {
        // Blocks dress dragging until OnEndDrag or a landing sets the flag back.
        mGameData.dressCanDrag = false;
        // Every drag event launches each pickup under the pointer that is not already flying, so
        // one swipe can collect several.
        List<GameGoldMoveView> _views = GoldGetComponents<GameGoldMoveView>(this.uiCamera, eventData.position);
        foreach (var view in _views)
        {
            if (!view.isPlaingAni)
            {
                view.FlyToTarget();
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mGameData.dressCanDrag = true;
    }


    #endregion


    void Update()
    {
        if (!isPlayDownAudio)
        {
            // The landing sound fires once when local y is strictly between 110 and 130.
            if (Mathf.Abs(transform.localPosition.y - 120) < 10)
            {
                isPlayDownAudio = true;
                soundManager.PlaySound(CustomSoundMapping.Map.GoldDown, SoundLayer.Main);
            }
        }

        switch (curStatusIndex)
        {
            case 0:
                // timeRecord starts at 0, so the first Update runs step 0 at once.
                if (timeRecord < Time.time)
                {
                    PlayTargetAnimation();
                }
                break;
            case 1:
                break;
        }

        PlayShakePosition();
    }

    private void PlayTargetAnimation()
    {
        switch (playAnimStepIndex)
        {
            case 0:
                //last time play
                timeRecord = Time.time + 2.7f;
                //原動畫
                GetComponent<Animation>().Play("GoldMove");
                // Step 1 runs when the 2.7 s set above has passed.
                playAnimStepIndex = 1;
                break;
            case 1:
                //原粒子
                starPar.Play();
                playShakePos = true;
                playAnimStepIndex = 2;
                // Automatic flight is scheduled 4 s after the particles start.
                timeRecord = Time.time + destoryTime;
                // The integer overload excludes its maximum, so the first shake comes after 2 or 3
                // whole seconds.
                shakePosTimeRecord = Time.time + UnityEngine.Random.Range(2, 4);
                break;
            case 2:
                //四秒後飛行
                FlyToTarget();
                playAnimStepIndex = 3;
                break;
        }
    }

    //左右轻微抖动
    private void PlayShakePosition()
    {

        if (playShakePos && shakePosTimeRecord < Time.time)
        {
            shakePosTimeRecord = Time.time + UnityEngine.Random.Range(2, 4);
            GetComponent<Animation>().Play("GoldPunch");
        }
    }



    #region  飞到目标
    public void FlyToTarget()
    {
        // These stops apply even when the guard below returns early.
        curStatusIndex = 1;
        isPlayDownAudio = true;
        playShakePos = false;
        GetComponent<Animation>().Stop();

        //用户点击或者飞行完毕，取消动画
        if (!GetComponent<Image>().raycastTarget || isPlaingAni)
        {
            // StartToTarget clears raycastTarget, so any later call returns here.
            return;
        }
        //用户点击触发
        StartToTarget();
    }
    //开始飞行
    private void StartToTarget()
    {
        //取消点击事件
        GetComponent<Image>().raycastTarget = false;
        isPlaingAni = true;
        // With no icon present, the pickup stays non-clickable where it is.
        if (GameObject.Find("statesIcon") != null)
        {
            // Helper placed under the same parent, used to convert the icon's world position into
            // this parent's local space.
            GameObject targetObj = new GameObject();
            targetObj.transform.parent = transform.parent;
            targetObj.transform.position = GameObject.Find("statesIcon").transform.position;
            Vector3[] path = new Vector3[4];
            path[0] = transform.localPosition;
            path[3] = targetObj.transform.localPosition;
            // Both middle points are the midpoint; for example, (0,0) to (200,400) gives (100,200)
            // with z 0.
            path[1] = new Vector3((transform.localPosition.x + targetObj.transform.localPosition.x) / 2, (transform.localPosition.y + targetObj.transform.localPosition.y) / 2, 0);
            path[2] = path[1];


            Hashtable hash = new Hashtable();
            hash.Add("path", path);
            // Moves over 0.8 s along the four points, then calls GoldDestorySelf.
            LeanTween.moveLocal(this.gameObject, path, 0.8f).setOnComplete(GoldDestorySelf);
            // Shrinks to 0.48 with z scale 0 during the same 0.8 s.
            LeanTween.scale(this.gameObject, new Vector3(0.48f, 0.48f, 0), 0.8f);
        }

    }

    private void GoldDestorySelf()
    {
        mGameData.dressCanDrag = true;
        CocoSignals.GoldFlyToScoreBarFinishSignal.Dispatch(value);
        soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main);
        // The parent is the prefab root that the generator instantiates, which finds this
        // component on its "Gold" child.
        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// Casts a 3D ray up to 1000 units through the screen point, so pickups need colliders. Each
    /// hit adds the first T found on the hit object or its children, and hits without one are
    /// skipped.
    /// </summary>
    public static List<T> GoldGetComponents<T>(Camera camera, Vector3 ScreenPos) where T : MonoBehaviour
    {
        Ray ray = camera.ScreenPointToRay(ScreenPos);
        RaycastHit[] hitInfoList = Physics.RaycastAll(ray, 1000);
        List<RaycastHit> list = new List<RaycastHit>(hitInfoList);
        List<T> rtList = new List<T>();
        foreach (var item in list)
        {
            T tmp = item.transform.GetComponentInChildren<T>();
            if (tmp != null)
            {
                rtList.Add(tmp);
            }
        }
        return rtList;
    }
    #endregion
}
