// Stand-in for RedBlueGames (third-party Unity tools): only the namespace RedBlueGames is imported by src (nothing from it is used)
namespace RedBlueGames
{
    // Placeholder so that `using RedBlueGames;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
