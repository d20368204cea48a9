using strange.extensions.command.impl;

public class GameShowRateUsCommand : Command
{
    public override void Execute()
    {
        throw new System.NotImplementedException();
    }
}
