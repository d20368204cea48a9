/// <summary>
/// Ids that TallenorUIButtonView dispatches; None (0) is the default for a button whose id is not
/// set.
/// </summary>
public enum TallenorUIButtonId
{
    None,
    BackHome,
    NextScene,
    BubbleButton,
    TestButton,
    Intro,
    CoverPage_Start,
    Map_ButtonStore,
    Map_Store,
    PrivacyPolicy,
    PrivacySettings,
    TermsOfUse,
    Clinic_OpenMenu,
    Clinic_CloseMenu,
}
