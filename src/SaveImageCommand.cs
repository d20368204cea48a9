using strange.extensions.command.impl;

public class SaveImageCommand : Command
{
    public override void Execute()
    {
        throw new System.NotImplementedException();
    }
}
