// Stand-in for LeanTween (Dented Pixel tweening library): LeanTweenType, the ease curves src names
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutSine,
    easeInBack,
    easeOutBack,
    easeOutBounce,
    easeOutElastic
}
