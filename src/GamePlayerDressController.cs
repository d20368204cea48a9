using System.Collections.Generic;
using UnityEngine;

public class GamePlayerDressController : MonoBehaviour
{
    public static GamePlayerDressController Instance;

    public GameCharacterController mCharacterController;
    public GameCharacterController mCurCharacterController;
    public Transform mCharacterTrans;
    public Transform mCurCharacterTrans;
    public Transform mCharacterRootTrans;

    // dress-up scene: categories changed this visit
    public List<string> changedCategory = new List<string>();
    public List<string> changedDress = new List<string>();
    public string currentCategory;

    void Awake()
    {
        Instance = this;
    }

    public GameCharacterController CreateMainCharacter(bool pActive)
    {
        throw new System.NotImplementedException();
    }

    public GameCharacterController CreateNewCharaterTrans(string pName, DressPersonType pPersonType, int pIndex)
    {
        throw new System.NotImplementedException();
    }

    public RoleEntity CreateBoyEntity(string pName)
    {
        throw new System.NotImplementedException();
    }

    public void RemoveCharacterController(string pName)
    {
        throw new System.NotImplementedException();
    }

    public void MakeCharacterFaceToCamera()
    {
        throw new System.NotImplementedException();
    }
}
