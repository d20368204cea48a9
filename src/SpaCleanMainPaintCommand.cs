using strange.extensions.command.impl;

// A spa tool put on the face (the nose strip) cleans the spa's paint off it.
public class SpaCleanMainPaintCommand : Command
{
    [Inject] public bool cleanPaint { get; set; }
    [Inject] public GameMakeupController makeupController { get; set; }

    public override void Execute()
    {
        if (cleanPaint && makeupController.mSpaKit != null)
            makeupController.mSpaKit.Reset();
    }
}
