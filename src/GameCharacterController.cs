using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCharacterController : MonoBehaviour
{
    public string selfCharacterName;
    public Transform mCharacterTrans;
    public Transform mCharacterRootTrans;

    // the worn asset of each category
    private Dictionary<AssetCategoryType, TallenorAssetData> mDressupStatus = new Dictionary<AssetCategoryType, TallenorAssetData>();
    private Coroutine mFaceToCamera;

    // A cloth is made at once when it is requested, so none is ever pending.
    public bool IsAllClothReady
    {
        get { return true; }
    }

    // true while the character turns towards the camera
    public bool IsFacingCamera
    {
        get { return mFaceToCamera != null; }
    }

    void OnDisable()
    {
        mFaceToCamera = null;
    }

    public TallenorAssetData GetDressupStatusRef(AssetCategoryType pCategoryType)
    {
        TallenorAssetData tData;
        return mDressupStatus.TryGetValue(pCategoryType, out tData) ? tData : null;
    }

    // Wears the asset in its category (a child object named after it, with the asset's materials) in place of the one worn there.
    public void RequestNewClothByClothAssetData(TallenorAssetData pAssetData, bool pSave = true)
    {
        TakeOffCloth(pAssetData.targetCategoryType);
        TallenorAssetData tData = new TallenorAssetData();
        tData.InitAssetData(pAssetData.AssetsHolder);
        GameObject tCloth = new GameObject(tData.targetAssetId);
        tCloth.transform.SetParent(mCharacterTrans);
        tCloth.transform.localPosition = Vector3.zero;
        tCloth.transform.localRotation = Quaternion.identity;
        tCloth.transform.localScale = Vector3.one;
        SkinnedMeshRenderer tRenderer = tCloth.AddComponent<SkinnedMeshRenderer>();
        tRenderer.sharedMaterials = LoadMaterials(tData.AssetsHolder);
        tData.targetSMRs.Add(tRenderer);
        mDressupStatus[tData.targetCategoryType] = tData;
        if (pSave)
            SaveClothRecord();
    }

    public void RemoveClothByClothAssetData(TallenorAssetData pAssetData, bool pSave)
    {
        TallenorAssetData tWorn = GetDressupStatusRef(pAssetData.targetCategoryType);
        if (tWorn == null || tWorn.targetAssetId != pAssetData.targetAssetId)
            return;
        TakeOffCloth(pAssetData.targetCategoryType);
        if (pSave)
            SaveClothRecord();
    }

    // Wears the asset of that id from the dress asset config; an id the config lacks is not worn.
    public void RequestNewClothByDesign(string pAssetId, bool pSave = true)
    {
        TallenorAssetsHolder tHolder = GamePlayerDressController.Instance.assetsManager.GetAssetsHolder(pAssetId);
        if (tHolder == null)
        {
            Debug.LogWarning("No dress asset " + pAssetId);
            return;
        }
        TallenorAssetData tData = new TallenorAssetData();
        tData.InitAssetData(tHolder);
        RequestNewClothByClothAssetData(tData, pSave);
    }

    // What the main character wears goes to the dress record; another character's clothes are not recorded.
    public void SaveClothRecord()
    {
        if (GamePlayerDressController.Instance.mCharacterController != this)
            return;
        GamePlayerDressController.Instance.recordStateModel.CharacterRecordList = GetWornAssetIds();
    }

    // Records pOriginalHairId in place of the worn pHairId.
    public void SaveHairRecord(string pHairId, string pOriginalHairId)
    {
        List<string> tRecord = GetWornAssetIds();
        int tIndex = tRecord.IndexOf(pHairId);
        if (tIndex >= 0)
            tRecord[tIndex] = pOriginalHairId;
        GamePlayerDressController.Instance.recordStateModel.CharacterRecordList = tRecord;
    }

    // Turns the character towards the camera (the main camera if none is given) over a short time, then calls back.
    public void MakeCharacterFaceToCamera(Transform pCamera = null, System.Action pOnFinished = null)
    {
        if (pCamera == null)
            pCamera = Camera.main.transform;
        if (mFaceToCamera != null)
            StopCoroutine(mFaceToCamera);
        mFaceToCamera = null;
        Vector3 tToCamera = pCamera.position - mCharacterTrans.position;
        float tTargetAngle = Mathf.Atan2(tToCamera.x, tToCamera.z) * Mathf.Rad2Deg;
        if (gameObject.activeInHierarchy)
            mFaceToCamera = StartCoroutine(TurnTo(tTargetAngle, pOnFinished));
        else
            TurnTo(tTargetAngle, pOnFinished).MoveNext();
    }

    private IEnumerator TurnTo(float pTargetAngle, System.Action pOnFinished)
    {
        const float TurnTime = 0.3f;
        Vector3 tAngles = mCharacterTrans.eulerAngles;
        float tFrom = tAngles.y;
        float tTurn = ((pTargetAngle - tFrom) % 360f + 540f) % 360f - 180f;
        for (float tTime = 0f; tTime < TurnTime && gameObject.activeInHierarchy; tTime += Time.deltaTime)
        {
            tAngles.y = tFrom + tTurn * tTime / TurnTime;
            mCharacterTrans.eulerAngles = tAngles;
            yield return null;
        }
        tAngles.y = tFrom + tTurn;
        mCharacterTrans.eulerAngles = tAngles;
        mFaceToCamera = null;
        if (pOnFinished != null)
            pOnFinished();
    }

    // Shows or hides the worn hair decoration.
    public void ChangeHair(bool pShowHairDeco)
    {
        TallenorAssetData tHairDeco = GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco);
        if (tHairDeco != null)
            tHairDeco.targetSMRs.ForEach(renderer => renderer.gameObject.SetActive(pShowHairDeco));
    }

    // Puts the worn eyelash's own materials back (after the eyelash paint was cleared).
    public void ForceInitEyelashPaint()
    {
        TallenorAssetData tEyelash = GetDressupStatusRef(AssetCategoryType.Makeup_Eyelash);
        if (tEyelash != null)
            tEyelash.targetSMRs.ForEach(renderer => renderer.sharedMaterials = LoadMaterials(tEyelash.AssetsHolder));
    }

    // The flag on the character shows the country's icon (a Resources texture path).
    public void SetCountryFlag(string pIconName)
    {
        Transform tFlag = mCharacterTrans.FindNode("CountryFlag", true);
        tFlag.gameObject.SetActive(!string.IsNullOrEmpty(pIconName));
        tFlag.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(pIconName);
    }

    private void TakeOffCloth(AssetCategoryType pCategoryType)
    {
        TallenorAssetData tWorn = GetDressupStatusRef(pCategoryType);
        if (tWorn == null)
            return;
        foreach (SkinnedMeshRenderer tRenderer in tWorn.targetSMRs)
        {
            tRenderer.transform.SetParent(null);
            Destroy(tRenderer.gameObject);
        }
        mDressupStatus.Remove(pCategoryType);
    }

    private List<string> GetWornAssetIds()
    {
        List<string> tIds = new List<string>();
        foreach (TallenorAssetData tData in mDressupStatus.Values)
            tIds.Add(tData.targetAssetId);
        return tIds;
    }

    private Material[] LoadMaterials(TallenorAssetsHolder pHolder)
    {
        List<Material> tMaterials = new List<Material>();
        foreach (TallenorMaterialAssetsHolder tMaterialHolder in pHolder.materialHolderList)
            tMaterials.Add(Instantiate(Resources.Load<Material>(tMaterialHolder.materialPath)));
        if (tMaterials.Count == 0)
            tMaterials.Add(Instantiate(Resources.Load<Material>(pHolder.id)));
        return tMaterials.ToArray();
    }
}
