/// <summary>
/// Makeup step kinds, valued 0 to 8 in the order declared.
/// </summary>
public enum MakeupStepType
{
    LipStick,
    LipGloss,
    Cheek,
    EyeLine,
    EyeShadow,
    Eyelash,
    painting,
    Nail_Polish,
    FacePainting,
}
