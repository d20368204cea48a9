namespace ZenmeNia
{
    public static class TallenorAudio
    {
        // the game's sound switch
        public static bool IsOn { get; set; } = true;
    }
}
