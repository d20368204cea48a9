/*
 * Creates, caches and removes the game's characters by name, and keeps the main character, which
 * is made once and dressed from the saved dress record. Other code reaches it through Instance and
 * works on the mCur… fields, which CreateMainCharacter points at the main character. On Awake it
 * also subscribes to GameData's morph signal, so any character passed there takes the saved face
 * design.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerDressController : MonoBehaviour
{
    public static GamePlayerDressController Instance;

    // the main character's object name (the dress-up scene's raycast looks for it)
    public const string MainCharacterName = "MainCharacter";

    public GameCharacterController mCharacterController;
    /// <summary>
    /// The character that scene actions such as MakeCharacterFaceToCamera act on.
    /// </summary>
    public GameCharacterController mCurCharacterController;
    public Transform mCharacterTrans;
    public Transform mCurCharacterTrans;
    public Transform mCharacterRootTrans;

    // dress-up scene: categories changed this visit
    public List<string> changedCategory = new List<string>();
    public List<string> changedDress = new List<string>();
    public string currentCategory;

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public TallenorAssetsManager assetsManager { get; set; }

    private Dictionary<string, GameCharacterController> mCharacters = new Dictionary<string, GameCharacterController>();

    void Awake()
    {
        Instance = this;
        GameData.Instance.setTargetMorphValueSignal.AddListener(SetTargetMorphValue);
    }

    // The character shows the face design saved in the Shaping scene ("step,index" entries).
    static void SetTargetMorphValue(Transform pCharacterTrans)
    {
        // Each entry "X,3", X being a DesignFaceStep name, sets morphValues[X] to 3; a later entry
        // for the same step overwrites it, a malformed one throws from Enum.Parse or int.Parse,
        // and the transform must carry a GameMorphController.
        foreach (string tFace in GameData.Instance.GetDesingFaceDataList())
        {
            string[] tStepIndex = tFace.Split(',');
            pCharacterTrans.GetComponent<GameMorphController>().SetMorphValue((DesignFaceStep)System.Enum.Parse(typeof(DesignFaceStep), tStepIndex[0]), int.Parse(tStepIndex[1]));
        }
    }

    // The player's girl, kept across scenes; made on first use and dressed from the dress record.
    public GameCharacterController CreateMainCharacter(bool pActive)
    {
        // Only the first call, or one after the main character was destroyed, builds and dresses
        // it; later calls just point the current fields at it and set it active or inactive.
        if (mCharacterController == null)
        {
            mCharacterController = CreateNewCharaterTrans(MainCharacterName, DressPersonType.tallenor, 0);
            DontDestroyOnLoad(mCharacterController.gameObject);
            foreach (string tAssetId in GameData.Instance.GetCharacterDressRecord(GameData.Instance.curRole))
                mCharacterController.RequestNewClothByDesign(tAssetId, false);
            mCharacterTrans = mCharacterController.mCharacterTrans;
            mCharacterRootTrans = mCharacterController.mCharacterRootTrans;
        }
        mCurCharacterController = mCharacterController;
        mCurCharacterTrans = mCharacterTrans;
        mCharacterTrans.gameObject.SetActive(pActive);
        return mCharacterController;
    }

    // A character of that name from the person type's prefab (the one already made if it is still there); it goes with the scene.
    public GameCharacterController CreateNewCharaterTrans(string pName, DressPersonType pPersonType, int pIndex)
    {
        GameCharacterController tController;
        // An entry whose object was destroyed compares equal to null and is built again.
        if (mCharacters.TryGetValue(pName, out tController) && tController != null)
            return tController;
        // The prefab path comes from the enum's name, so DressPersonType.boy loads
        // "Characters/boy"; a name "Guest" gives a root named "GuestRoot".
        GameObject tRoot = Instantiate(Resources.Load("Characters/" + pPersonType, typeof(GameObject))) as GameObject;
        tRoot.name = pName + "Root";
        tController = tRoot.GetComponentInChildren<GameCharacterController>();
        tController.name = pName;
        tController.selfCharacterName = pName;
        mCharacters[pName] = tController;
        return tController;
    }

    public RoleEntity CreateBoyEntity(string pName)
    {
        return new RoleEntity { dress = CreateNewCharaterTrans(pName, DressPersonType.boy, 0) };
    }

    public void RemoveCharacterController(string pName)
    {
        GameCharacterController tController;
        if (!mCharacters.TryGetValue(pName, out tController))
            return;
        // The entry goes even when its object is already gone; destroying the root takes the whole
        // character with it.
        mCharacters.Remove(pName);
        if (tController != null)
            Destroy(tController.mCharacterRootTrans.gameObject);
    }

    public void MakeCharacterFaceToCamera()
    {
        mCurCharacterController.MakeCharacterFaceToCamera();
    }
}
