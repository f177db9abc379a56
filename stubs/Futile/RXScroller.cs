// Stand-in for Futile's RXScroller: a one-axis scroll position moved by dragging, which keeps some
// momentum when let go and springs back inside [boundsMin, boundsMax]. Dragging by +d moves the
// position by -d (content follows the finger when it is drawn at -position).
using System;

public class RXScroller
{
    private const float Friction = 0.9f;
    private const float Spring = 0.2f;
    private const float OutOfBoundsDragFactor = 0.5f;
    private const float MinSpeed = 0.01f;
    // Points per frame: a fling carries the content at most MaxSpeed / (1 - Friction) further.
    private const float MaxSpeed = 20.0f;

    private float _pos;
    private float _boundsMin;
    private float _boundsMax;
    private float _speed = 0.0f;
    private bool _isDragging = false;
    private float _dragStartTouch;
    private float _dragStartPos;
    private float _lastPos;

    public RXScroller(float pos, float boundsMin, float boundsMax)
    {
        _pos = pos;
        _lastPos = pos;
        _boundsMin = Math.Min(boundsMin, boundsMax);
        _boundsMax = Math.Max(boundsMin, boundsMax);
    }

    public void BeginDrag(float touchPos)
    {
        _isDragging = true;
        _dragStartTouch = touchPos;
        _dragStartPos = _pos;
        _lastPos = _pos;
        _speed = 0.0f;
    }

    public void UpdateDrag(float touchPos)
    {
        if (!_isDragging)
        {
            return;
        }

        float target = _dragStartPos - (touchPos - _dragStartTouch);

        // Past a bound the content follows the finger only half as far.
        if (target < _boundsMin)
        {
            target = _boundsMin - (_boundsMin - target) * OutOfBoundsDragFactor;
        }
        else if (target > _boundsMax)
        {
            target = _boundsMax + (target - _boundsMax) * OutOfBoundsDragFactor;
        }

        _pos = target;
    }

    public void EndDrag(float touchPos)
    {
        UpdateDrag(touchPos);
        _isDragging = false;
    }

    // Once a frame: while dragging it measures the speed; otherwise it moves on, slows down and springs back.
    public void Update()
    {
        if (_isDragging)
        {
            _speed = Math.Max(-MaxSpeed, Math.Min(MaxSpeed, _pos - _lastPos));
            _lastPos = _pos;
            return;
        }

        _pos += _speed;
        _speed *= Friction;

        if (_pos < _boundsMin)
        {
            _speed *= 0.5f;
            _pos += (_boundsMin - _pos) * Spring;
            if (_boundsMin - _pos < MinSpeed)
            {
                _pos = _boundsMin;
            }
        }
        else if (_pos > _boundsMax)
        {
            _speed *= 0.5f;
            _pos -= (_pos - _boundsMax) * Spring;
            if (_pos - _boundsMax < MinSpeed)
            {
                _pos = _boundsMax;
            }
        }

        if (Math.Abs(_speed) < MinSpeed)
        {
            _speed = 0.0f;
        }

        _lastPos = _pos;
    }

    public float GetPos()
    {
        return _pos;
    }

    public void SetPos(float pos)
    {
        _pos = pos;
        _lastPos = pos;
        _speed = 0.0f;
    }

    public float boundsMax
    {
        get { return _boundsMax; }
    }
}
