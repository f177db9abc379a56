// Stand-in for Futile's FSingleTouchableInterface: a single-touch target. Returning true from
// HandleSingleTouchBegan captures the touch; its moves and its end then come to the same target.
public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
    bool HandleSingleTouchBegan(FTouch touch);

    void HandleSingleTouchMoved(FTouch touch);

    void HandleSingleTouchEnded(FTouch touch);
}
