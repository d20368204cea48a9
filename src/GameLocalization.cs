public static class GameLocalization
{
    public static string Get(string key)
    {
        throw new System.NotImplementedException();
    }
}
