using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 控制UI image 的 fillAmount
/// </summary>
public class GameImageFillAmountControl : MonoBehaviour {

    private Image mImage;

    // --Inspector--
    public float fillAmount = 1.0f;

	// Use this for initialization
	void Start () {
        mImage = transform.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		if(mImage != null && mImage.fillAmount != fillAmount)
        {
            mImage.fillAmount = fillAmount;
        }
	}
}
