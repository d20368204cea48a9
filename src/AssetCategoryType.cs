namespace TabTale
{
    public enum AssetCategoryType
    {
        None,
        Basic_Head,
        Dressup_Glasses,
        Dressup_Hairdeco,
        HairSalon_Hair,
        Makeup_Eyebrow,
        Makeup_Eyecolor,
        Makeup_Eyelash,
        Makeup_Eyeline,
        Makeup_EyeShadow,
        Makeup_Lipstick,
        Makeup_Lipgloss,
        Makeup_Cheek,
        Makeup_Painting,
        Nail_Polish,
        Nail_Ring,
        Nail_Accessories,
        Spa_Cleanser,
        Spa_Mask,
    }
}
