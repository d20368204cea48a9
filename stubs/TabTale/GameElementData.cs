// Stand-in for the TabTale framework: GameElementData, a game element (e.g. an item a rewarded video unlocks).
namespace TabTale
{
    public class GameElementData
    {
        public GameElementType type;
        public string key;
        public int value;

        public GameElementData(GameElementType type, string key, int value = 0)
        {
            this.type = type;
            this.key = key;
            this.value = value;
        }
    }
}
