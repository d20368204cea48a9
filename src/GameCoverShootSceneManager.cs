/*
 * Runs the cover-shoot scene. Registering hooks the restart and save-image signals, turns off
 * multi-touch and starts InitCharacter. InitCharacter spawns the main character, waits for the
 * scene transition, the scene lock and any modal to clear, then collects the child photo views by
 * PhotoID and wires the buttons. A skating-mode popup then leads to a solo start, a partner choice
 * that spawns a second character, or a return home. Shutter presses fill photos 01, 02 and 03 in
 * turn. Unregistering restores multi-touch, unhooks the signals and deletes the temporary photo
 * files.
 */
using UnityEngine;
using TabTale;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CocoPlay;
using TabTale.Plugins.Ads;
using TabTale.Plugins;
using strange.extensions.signal.impl;

public class GameCoverShootSceneManager : GameSceneManagerBase
{
    #region Singleton
    static GameCoverShootSceneManager _this;
    public static GameCoverShootSceneManager Instance
    {
        get { return _this; }
    }
    #endregion
    public GameSceneID mSceneId = GameSceneID.CoverShoot;
    private Camera mMainCamera;
    private Transform mSceneRootTrans;

    private Transform mCharacterTrans;
    private Animator characterAnimator;
    private GameCharacterController characterController;

    public RuntimeAnimatorController targetAnimController;
    private string m_SavePath;

    [SerializeField]
    private RectTransform m_Camera_White;

    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }
    private Dictionary<CoverPhotoID, CoverShootPhotoView> m_ShotViewDict;
    private CoverShootPhotoView m_CurShootView;
    private CSCameraControl m_CameraControl;

    private bool justOnly = true;
    [SerializeField]
    private GameObject m_CameraEffect;
    [SerializeField]
    private GameObject m_ShotButton;
    private bool recordTouch;

    protected override void OnRegister()
    {
        base.OnRegister();
        CocoSignals.CSRestartSingal.AddListener(RestartScene);
        m_SavePhotoSingal.AddListener(SetSavePath);
        gameData.CurSceneID = GameSceneID.CoverShoot;
        recordTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;
        StartCoroutine(InitCharacter());
    }
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        DeleteTempFile();
        Input.multiTouchEnabled = recordTouch;
        CocoSignals.CSRestartSingal.RemoveListener(RestartScene);
        m_SavePhotoSingal.RemoveListener(SetSavePath);
        characterAnimator.runtimeAnimatorController = null;
        mCharacterTrans.localPosition = Vector3.zero;
    }
    private SkatingType _SkatingType;

    private Animator BoyAnimator;
    IEnumerator InitCharacter()
    {
        characterController = dressController.CreateMainCharacter(true);
        mCharacterTrans = characterController.mCharacterTrans;
        characterAnimator = mCharacterTrans.GetComponent<Animator>();
        characterAnimator.runtimeAnimatorController = targetAnimController;
        characterController.mCharacterRootTrans.localPosition = Vector3.zero;
        mCharacterTrans.localPosition = new Vector3(-0.016f, 0.3f, 0.448f);
        dressController.MakeCharacterFaceToCamera();
        while (!mainController.SceneTranstionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
        // waiting for close current popup(such as shop)
        while (mainController.GetSceneIsLocked(mSceneId))
        {
            yield return new WaitForEndOfFrame();
        }
        while(modalityManager.IsModalPresent){
            yield return new WaitForEndOfFrame();
        }
        // Instance stays null until every wait above has finished.
        _this = this;
        m_CameraControl = GetComponentInChildren<CSCameraControl>();
        m_ShotViewDict = new Dictionary<CoverPhotoID, CoverShootPhotoView>();
        CoverShootPhotoView[] ViewArray = GetComponentsInChildren<CoverShootPhotoView>();
        foreach (var View in ViewArray)
        {
            // Two views with the same PhotoID make Add throw. That stops this coroutine before
            // Init wires any button.
            m_ShotViewDict.Add(View.PhotoID, View);
        }
        // Buttons are wired only after the dictionary is filled, because a shutter press reads
        // m_ShotViewDict through GetNextShootView.
        Init();

        // 选择滑冰模式
        StartCoroutine(ChooseSkatingMode());
    }
    IEnumerator ChooseSkatingMode(){
        ChooseSkatingModePopup tPopup = GameMainController.Instance.ShowPopup<ChooseSkatingModePopup>("ChooseSkatingModePopup", TabTale.IModalMaskType.NonMasked);
        bool tPopupColse = false;
        // The popup reports the chosen mode through this callback. The flag releases the WaitUntil
        // below, which polls once per frame.
        tPopup.SkatingTypeFun = (SkatingType type)=>{
            _SkatingType = type;
            tPopupColse = true;
        };
        yield return new WaitUntil(()=>{
            
            return tPopupColse;
        });

        // 根据模式差异导航
        if(_SkatingType == SkatingType.Couple){
            yield return ChooseDancingPartner();
        }
        else if(_SkatingType == SkatingType.Sole){
            mainController.ShowPopup("cover_start", TabTale.IModalMaskType.NonMasked);
            Object.FindObjectOfType<CSCameraControl>().NORotate = false;
            
        }
        else if(_SkatingType == SkatingType.None){
            // A mode of None leaves the scene through the BackHome button handler.
            OnButtonClickById(CocoUIButtonId.BackHome);
        }
    }
    IEnumerator ChooseDancingPartner(){
        GameContactPopup tContactPopup = GameMainController.Instance.ShowPopup<GameContactPopup>("GameContactPopup", TabTale.IModalMaskType.Masked);
        tContactPopup.showCall = true;
        bool tContactPopupClose = false;
        bool tResult = false;    
        // Only the closing of the popup matters for what happens next. A partner is created below
        // whichever result is reported.
        tContactPopup.OnChooseContactEvent += (bool result)=>{
            tContactPopupClose = true;
            tResult = result;
        };
      
        yield return new WaitUntil(()=>{
            return tContactPopupClose;
        });
        yield return CreateBoy();     
            
    }
    IEnumerator CreateBoy(){
        if(!justOnly){
            yield break;
        }
        var _data = GameContactData.Instance;
        ContactRoleData tContactData = _data.curRoleData;
        string tCurName = tContactData.name.ToString();
        RoleEntity tRoleEntity = GamePlayerDressController.Instance.CreateBoyEntity(tCurName);
        tContactData.GetDress.ForEach((string dressid)=>{
            tRoleEntity.dress.RequestNewClothByDesign(dressid, false);
        });
        tRoleEntity.dress.transform.localPosition = new Vector3(-0.016f, 0.3f, 0.448f);
        this.BoyAnimator = tRoleEntity.dress.transform.GetComponent<Animator>();
        // Both characters switch to paired controllers loaded from Resources by name. The as-cast
        // gives null if an asset is missing or of another type.
        this.BoyAnimator.runtimeAnimatorController =  Resources.Load("coverShootBoyAnimator") as RuntimeAnimatorController;
        characterAnimator.runtimeAnimatorController = Resources.Load("coverShootAim_animator") as RuntimeAnimatorController;

        // Show Start Popup,
        CSStartPopup tCSStartPopup = mainController.ShowPopup<CSStartPopup>("cover_start", TabTale.IModalMaskType.NonMasked);
        tCSStartPopup.skatingType = SkatingType.Couple;
        Object.FindObjectOfType<CSCameraControl>().NORotate = false;
        justOnly = false;
        // Polls once per frame until every clothing item has loaded, and only then applies the
        // country flag.
        while(!tRoleEntity.dress.IsAllClothReady){
            yield return new WaitForEndOfFrame();
        }
        tRoleEntity.dress.SetCountryFlag(recordStateModel.CountryIconName);
    }
    protected virtual void Init()
    {
        CCButton[] Btns = transform.GetComponentsInChildren<CCButton>();
        for(int i=0; i<Btns.Length; i++)
        {
            // Plain assignment replaces any onClick handler a button already had.
            Btns[i].onClick = OnButtonClick;
        }
    }

    protected void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Photo_Photoshot:
                // isPhotoShot blocks a second shot while the PhotoShot coroutine is still running.
                if (!isPhotoShot)
                {
                    StartCoroutine(PhotoShot());
                }
                break;
            case GameButtonID.Next_Screen:
                loadLevelSignal.Dispatch(GameSceneID.Nail);
                break;
        }
    }
    private bool isPhotoShot;
    private IEnumerator PhotoShot()
    {
        isPhotoShot = true;
        soundManager.PlaySound(CustomSoundMapping.Map.CommonScreenShot, SoundLayer.Main, false);
        m_CameraEffect.SetActive(false);
        // Produces a flash: the overlay tweens to opaque white over 0.1 s, then to alpha 0 over
        // the next 0.1 s.
        LeanTween.color(m_Camera_White, Color.white, 0.1f);
        yield return new WaitForSeconds(0.1f);
        Color _color = new Color(1, 1, 1, 0);
        LeanTween.color(m_Camera_White, _color, 0.1f);
        yield return new WaitForSeconds(0.1f);
        if (m_CurShootView != null)
        {
            m_CurShootView.SetSelectedEnable(false);
        }
        m_CurShootView = GetNextShootView();
        //截屏逻辑
        yield return StartCoroutine(m_CurShootView.TakeShoot());
        m_CameraEffect.SetActive(true);
        // The camera moves in to step 1 after photo 01 and to step 2 after photo 02. RestartScene
        // returns it to step 0.
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            m_CameraControl.MoveIn(1);
        }
        else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            m_CameraControl.MoveIn(2);
        }
        // The third photo ends the session. It hides the shutter, shows the result popup and sets
        // the character to a non-looping standby.
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_03)
        {
            m_ShotButton.SetActive(false);
            mainController.ShowPopup("cover_result", TabTale.IModalMaskType.Masked);
            mCharacterTrans.GetComponent<Animator>().Play("com_standby", 0, 0f);
            mCharacterTrans.GetComponent<Animator>().SetBool("Loop", false);
            // BoyAnimator is only assigned in CreateBoy, so the partner is touched only in Couple
            // mode.
            if(_SkatingType == SkatingType.Couple){
                this.BoyAnimator.Play("com_standby", 0, 0f);
                this.BoyAnimator.SetBool("Loop", false);
            }
            
        }

        isPhotoShot = false;
    }

    /// <summary>
    /// Cycles the views: none → 01 → 02 → 03 → 01. A press after photo 03 therefore starts again at
    /// 01. Each lookup throws if that view was not found under the scene root.
    /// </summary>
    private CoverShootPhotoView GetNextShootView()
    {
        if (m_CurShootView == null)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
        }
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_02];
        }
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_03];
        }
        return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
    }

    public string GetPhotoPath(CoverPhotoID ID)
    {
        // An ID with no registered view throws KeyNotFoundException here and in GetPhotoSprite.
        return m_ShotViewDict[ID].SavePath;
    }
    public Sprite GetPhotoSprite(CoverPhotoID ID)
    {
        return m_ShotViewDict[ID].Photo.sprite;
    }
    /// <summary>
    /// Deletes the temporary files, hides the photos, moves the camera back to step 0 and
    /// re-enables the shutter. m_CurShootView is left as it was.
    /// </summary>
    private void RestartScene()
    {
        DeleteTempFile();
        foreach (var view in m_ShotViewDict)
        {
            view.Value.Photo.gameObject.SetActive(false);
        }
        m_CameraControl.MoveIn(0);
        m_ShotButton.SetActive(true);
        mainController.ShowPopup("cover_start", TabTale.IModalMaskType.Masked);
        Object.FindObjectOfType<CSCameraControl>().NORotate = false;
    }
    private void DeleteTempFile()
    {
        // The dictionary is still null if the scene unregisters before InitCharacter gets past its
        // waits.
        if (m_ShotViewDict != null)
        {
            foreach (var item in m_ShotViewDict)
            {
                if (File.Exists(item.Value.SavePath))
                {
                    File.Delete(item.Value.SavePath);
                }
            }
        }
    }
    /// <summary>
    /// Runs when an image is saved. Blanking the matching view's SavePath means DeleteTempFile no
    /// longer deletes that kept file, since File.Exists returns false for an empty path.
    /// </summary>
    private void SetSavePath(string _SavePath)
    {
        m_SavePath = _SavePath;
        // 清楚空照片
        foreach (var item in m_ShotViewDict)
        {
            if (item.Value.SavePath == _SavePath)
            {
                item.Value.SavePath = string.Empty;
            }
        }
    }
}
