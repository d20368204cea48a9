/*
 * A difficulty-choice button: pressing it enlarges it by 10% and plays a click sound. On release
 * the scale is restored, and if gameData has no grade yet, targetEvent is invoked, this button's
 * grade is stored, GymSelectGrade is dispatched and the choice is logged. ClosePopup reuses the
 * release path with null event data, which is logged as a popup close instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GymGradeBtnView : TabTale.GameView, IPointerDownHandler, IPointerUpHandler
{
    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    public GYMGrade grade = GYMGrade.None;
	public UnityEvent targetEvent;

    Vector3 scale;

    protected override void Start()
    {
        base.Start();
        // The resting scale is captured once, so the press and release toggle between exactly this
        // scale and 1.1 times it.
        scale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = scale*1.1f;

        soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, TabTale.SoundLayer.Main);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = scale;

        // Only the first release while the grade is None takes effect; later releases just restore
        // the scale.
        if (gameData.GymCrtGrade == GYMGrade.None)
        {
            targetEvent.Invoke();

            gameData.GymCrtGrade = grade;
            TallenorSignals.GymSelectGrade.Dispatch();

            // Null event data comes from ClosePopup here.
            if (eventData == null)
            {
                GamePluginManager.Instance.LogEvent("Gym_choose_difficulty_PopUp_Closed");
                return;
            }

            // A grade of None logs nothing, and Normal is logged under the label "Medium".
            switch (gameData.GymCrtGrade)
            {
                case GYMGrade.Easy:
                    GamePluginManager.Instance.LogEvent("Gym_choose_difficulty_PopUp_selected", "Difficulty", "Easy");
                    break;
                case GYMGrade.Normal:
                    GamePluginManager.Instance.LogEvent("Gym_choose_difficulty_PopUp_selected", "Difficulty", "Medium");
                    break;
                case GYMGrade.Hard:
                    GamePluginManager.Instance.LogEvent("Gym_choose_difficulty_PopUp_selected", "Difficulty", "Hard");
                    break;
            }
        }
    }

    public void ClosePopup()
    {
        OnPointerUp(null);
    }
}
