using strange.extensions.command.impl;

public class SpaCleanMainPaintCommand : Command
{
    public override void Execute()
    {
        throw new System.NotImplementedException();
    }
}
