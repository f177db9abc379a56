// Stand-in for Futile's FStage: the root container of a layer of the screen; stages draw in the order added.
using System;

public class FStage : FContainer
{
    private bool _doesNeedDepthUpdate = true;

    public FStage(string name) : base()
    {
        _stage = this;
        _isOnStage = true;
    }

    // Asks the stage to hand out render layers again (shouldUpdateDepth) at its next redraw.
    public void HandleFacetsChanged()
    {
        _doesNeedDepthUpdate = true;
    }

    internal void Draw()
    {
        bool shouldUpdateDepth = _doesNeedDepthUpdate;
        _doesNeedDepthUpdate = false;
        Redraw(false, shouldUpdateDepth);
    }
}
