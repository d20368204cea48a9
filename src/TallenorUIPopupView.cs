using UnityEngine;

public class TallenorUIPopupView : MonoBehaviour
{
    public void DisappearPopupView()
    {
        throw new System.NotImplementedException();
    }
}
