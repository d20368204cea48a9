using strange.extensions.context.impl;

// On the first scene's root object: creates the root context, keeps it across scenes and launches the game.
public class GameContextView : ContextView
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        context = new GameContext(this);
        context.Start();
    }
}
