/*
 * Audio on/off toggle button. It reads the global audio flag at registration. Each click plays the
 * click sound, flips the state, writes it back to the flag and swaps the sprite: the original
 * sprite when on, switchSprite when off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;

public class GameMusicSettingButtonView : GameView, IPointerClickHandler
{
    public Sprite switchSprite;
    public bool isOn = true;
    private Sprite recordSprite;
    private Image targetImage;

    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public GamePluginManager pluginMgr { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();

        targetImage = transform.GetComponent<Image>();
        // The sprite present at registration serves as the "on" image.
        recordSprite = targetImage.sprite;
        isOn = CocoAudio.IsOn;
        SetImageStatus();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
        OnClick();
    }

    public void OnClick()
    {

        isOn = !isOn;
        CocoAudio.IsOn = isOn;
        SetImageStatus();
    }

    private void SetImageStatus()
    {
        targetImage.sprite = isOn ? recordSprite : switchSprite;
        targetImage.SetNativeSize();
    }
}
