using System;

/// <summary>
/// A table of handlers: one per (event, state) pair at most. HandleEvent runs the handler that the
/// current state has for the event, if it has one; the handlers set the next state themselves.
/// </summary>
public class StateMachine
{
    private Action[,] _handlers;
    private int _state;

    public StateMachine(int nrOfStates, int nrOfEvents)
    {
        _handlers = new Action[nrOfEvents, nrOfStates];
        _state = 0;
    }

    /// <summary>
    /// Makes handler answer eventId while the machine is in stateId; a second call for the same
    /// pair replaces the first handler.
    /// </summary>
    public void AddEventHandler(int eventId, int stateId, Action handler)
    {
        _handlers[eventId, stateId] = handler;
    }

    /// <summary>
    /// Runs the current state's handler for eventId and returns true, or returns false when there is
    /// none.
    /// </summary>
    public bool HandleEvent(int eventId)
    {
        Action handler = _handlers[eventId, _state];

        if (handler == null)
        {
            return false;
        }

        handler();

        return true;
    }

    public int state
    {
        get { return _state; }
        set { _state = value; }
    }
}
