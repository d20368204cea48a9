/*
 * An empty subclass of GameView that adds nothing to it.
 */
using TabTale;

public class CCDragButton : GameView
{
}
