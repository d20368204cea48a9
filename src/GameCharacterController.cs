using System.Collections.Generic;
using UnityEngine;

public class GameCharacterController : MonoBehaviour
{
    public string selfCharacterName;
    public Transform mCharacterTrans;
    public Transform mCharacterRootTrans;

    // the worn asset of each category
    private Dictionary<AssetCategoryType, TallenorAssetData> mDressupStatus = new Dictionary<AssetCategoryType, TallenorAssetData>();

    public bool IsAllClothReady
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsFacingCamera
    {
        get { throw new System.NotImplementedException(); }
    }

    public TallenorAssetData GetDressupStatusRef(AssetCategoryType pCategoryType)
    {
        TallenorAssetData tData;
        return mDressupStatus.TryGetValue(pCategoryType, out tData) ? tData : null;
    }

    public void RequestNewClothByClothAssetData(TallenorAssetData pAssetData, bool pSave = true)
    {
        throw new System.NotImplementedException();
    }

    public void RemoveClothByClothAssetData(TallenorAssetData pAssetData, bool pSave)
    {
        throw new System.NotImplementedException();
    }

    public void RequestNewClothByDesign(string pAssetId, bool pSave = true)
    {
        throw new System.NotImplementedException();
    }

    public void SaveClothRecord()
    {
        throw new System.NotImplementedException();
    }

    public void SaveHairRecord(string pHairId, string pOriginalHairId)
    {
        throw new System.NotImplementedException();
    }

    public void MakeCharacterFaceToCamera(Transform pCamera = null, System.Action pOnFinished = null)
    {
        throw new System.NotImplementedException();
    }

    public void ChangeHair(bool pShowHairDeco)
    {
        throw new System.NotImplementedException();
    }

    public void ForceInitEyelashPaint()
    {
        throw new System.NotImplementedException();
    }

    public void SetCountryFlag(string pIconName)
    {
        throw new System.NotImplementedException();
    }
}
