using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoverShootPhotoView : MonoBehaviour
{
    [SerializeField]
    private CoverPhotoID m_PhotoID;
    public CoverPhotoID PhotoID
    {
        get { return m_PhotoID; }
    }

    public Image Photo;

    public string SavePath { get; set; }

    public void SetSelectedEnable(bool pEnable)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator TakeShoot()
    {
        throw new System.NotImplementedException();
    }
}
