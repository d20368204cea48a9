// Stand-in for the TabTale PSDK: the audience service (the player's birth year, from the age gate).
namespace TabTale.Plugins.PSDK
{
    public class PsdkAudience
    {
        // 0 until the age gate sets it
        public int birthYear;

        public void SetBirthYear(int year)
        {
            birthYear = year;
        }
    }
}
