using TabTale;
using UnityEngine;

public class TallenorUIPopupView : MonoBehaviour
{
    // hides the popup, destroys it and releases its modality
    public void DisappearPopupView()
    {
        gameObject.SetActive(false);
        AppModalView tModal = GetComponent<AppModalView>();
        if (tModal != null)
            tModal.Close();
        else
            Destroy(gameObject);
    }
}
