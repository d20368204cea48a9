using System.Collections;
using System.IO;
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

    [SerializeField]
    private GameObject m_Selected;

    public string SavePath { get; set; }

    public void SetSelectedEnable(bool pEnable)
    {
        m_Selected.SetActive(pEnable);
    }

    // captures the screen once the frame is drawn, keeps it as a temporary PNG (a new file each shot, so a saved one stays) and shows it selected
    public IEnumerator TakeShoot()
    {
        yield return new WaitForEndOfFrame();
        Texture2D tTexture = ScreenCapture.CaptureScreenshotAsTexture();
        SavePath = Path.Combine(Application.persistentDataPath, "CoverShoot_" + m_PhotoID + "_" + System.DateTime.Now.Ticks + ".png");
        File.WriteAllBytes(SavePath, tTexture.EncodeToPNG());
        Photo.sprite = Sprite.Create(tTexture, new Rect(0, 0, tTexture.width, tTexture.height), new Vector2(0.5f, 0.5f));
        Photo.gameObject.SetActive(true);
        SetSelectedEnable(true);
    }
}
