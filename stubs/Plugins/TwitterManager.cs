// Stand-in for the Twitter plug-in's TwitterManager: the events the plug-in raises.
using System;

public static class TwitterManager
{
    public static event Action<string> loginSucceededEvent;
    public static event Action<string> loginFailedEvent;
    public static event Action<object> requestDidFinishEvent;
    public static event Action<string> requestDidFailEvent;

    internal static void RaiseLoginSucceeded(string username)
    {
        if (loginSucceededEvent != null)
        {
            loginSucceededEvent(username);
        }
    }

    internal static void RaiseRequestDidFinish(object result)
    {
        if (requestDidFinishEvent != null)
        {
            requestDidFinishEvent(result);
        }
    }

    internal static void RaiseRequestDidFail(string error)
    {
        if (requestDidFailEvent != null)
        {
            requestDidFailEvent(error);
        }
    }
}
