using strange.extensions.command.impl;

public class GameSpaSetupCommand : Command
{
    public override void Execute()
    {
        throw new System.NotImplementedException();
    }
}
