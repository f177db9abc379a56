// Stand-in for Futile's FCapturedTouchableInterface: marks a node that can capture touches.
public interface FCapturedTouchableInterface
{
}
