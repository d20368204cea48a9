using strange.extensions.command.impl;

public class RequestPickImageByAlbumCommand : Command
{
    public override void Execute()
    {
        throw new System.NotImplementedException();
    }
}
