using System;
using System.Collections;
using UnityEngine;

public class GameContactCallCtrl : MonoBehaviour
{
    public GameObject m_Root;

    public IEnumerator Call(ContactRoleData role, string[] girlMsgs, string[] boyMsgs, bool isCall, Action onFinish)
    {
        throw new NotImplementedException();
    }
}
