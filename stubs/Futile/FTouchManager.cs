// Stand-in for Futile's FTouchManager: reads the mouse from UnityEngine.Input each frame and hands the
// single touch to the topmost target that takes it (later stages above earlier ones; within a stage,
// later children above earlier ones and children above their container).
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTouchManager
{
    private List<FSingleTouchableInterface> _singleTouchTargets = new List<FSingleTouchableInterface>();
    private FSingleTouchableInterface _capturedTarget = null;
    private Vector2 _lastTouchPosition;

    internal FTouchManager()
    {
    }

    public void AddSingleTouchTarget(FSingleTouchableInterface target)
    {
        if (!_singleTouchTargets.Contains(target))
        {
            _singleTouchTargets.Add(target);
        }
    }

    public void RemoveSingleTouchTarget(FSingleTouchableInterface target)
    {
        _singleTouchTargets.Remove(target);

        // A target that leaves gets no more of the touch it had.
        if (_capturedTarget == target)
        {
            _capturedTarget = null;
        }
    }

    // The mouse position (pixels, origin bottom-left) in points, origin at the screen centre.
    private static Vector2 GetTouchPosition()
    {
        Vector3 pixelPosition = Input.mousePosition;
        float displayScale = Futile.displayScale;
        return new Vector2((pixelPosition.x - Screen.width * 0.5f) / displayScale, (pixelPosition.y - Screen.height * 0.5f) / displayScale);
    }

    internal void Update()
    {
        bool began = Input.GetMouseButtonDown(0);
        bool ended = Input.GetMouseButtonUp(0);
        bool held = Input.GetMouseButton(0);
        Vector2 position = GetTouchPosition();

        if (began)
        {
            _capturedTarget = null;
            _lastTouchPosition = position;
            FTouch touch = new FTouch(position);

            foreach (FSingleTouchableInterface target in GetTargetsTopmostFirst())
            {
                if (!_singleTouchTargets.Contains(target))
                {
                    // Removed by an earlier target's handler during this touch.
                    continue;
                }

                if (target.HandleSingleTouchBegan(touch))
                {
                    _capturedTarget = target;
                    break;
                }
            }
        }
        else if (held && !ended && _capturedTarget != null)
        {
            if (position != _lastTouchPosition)
            {
                _lastTouchPosition = position;
                _capturedTarget.HandleSingleTouchMoved(new FTouch(position));
            }
        }

        if (ended && _capturedTarget != null)
        {
            FSingleTouchableInterface target = _capturedTarget;
            _capturedTarget = null;
            target.HandleSingleTouchEnded(new FTouch(position));
        }
    }

    // The targets on Futile's stages, ordered from the one drawn last (topmost) to the one drawn first.
    private List<FSingleTouchableInterface> GetTargetsTopmostFirst()
    {
        Dictionary<FNode, int> drawOrder = new Dictionary<FNode, int>();
        int counter = 0;

        foreach (FStage stage in Futile.stages)
        {
            NumberInDrawingOrder(stage, drawOrder, ref counter);
        }

        List<KeyValuePair<int, FSingleTouchableInterface>> ordered = new List<KeyValuePair<int, FSingleTouchableInterface>>();

        foreach (FSingleTouchableInterface target in _singleTouchTargets)
        {
            FNode node = target as FNode;
            int order;

            if (node != null && drawOrder.TryGetValue(node, out order))
            {
                ordered.Add(new KeyValuePair<int, FSingleTouchableInterface>(order, target));
            }
        }

        ordered.Sort((first, second) => second.Key.CompareTo(first.Key));

        List<FSingleTouchableInterface> result = new List<FSingleTouchableInterface>();

        foreach (KeyValuePair<int, FSingleTouchableInterface> pair in ordered)
        {
            result.Add(pair.Value);
        }

        return result;
    }

    private static void NumberInDrawingOrder(FNode node, Dictionary<FNode, int> drawOrder, ref int counter)
    {
        drawOrder[node] = counter++;
        FContainer container = node as FContainer;

        if (container != null)
        {
            for (int i = 0; i < container.GetChildCount(); i++)
            {
                NumberInDrawingOrder(container.GetChildAt(i), drawOrder, ref counter);
            }
        }
    }
}
