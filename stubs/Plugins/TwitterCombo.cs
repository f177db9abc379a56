// Stand-in for the Twitter plug-in's TwitterCombo: a local account instead of Twitter. The login dialog signs it
// in; a post is kept and answered through TwitterManager's events on a later frame.
using System;
using UnityEngine;
using System.Collections.Generic;

public static class TwitterCombo
{
    // Frames between a call and the plug-in's answer.
    public static int answerFrames = 30;

    // Stand-in only, for tests.
    public static bool loggedIn;
    public static string username = "player";
    public static string lastStatusText;
    public static string lastImagePath;
    public static int postsSent;

    public static void init(string key, string secret)
    {
    }

    public static bool isLoggedIn()
    {
        return loggedIn;
    }

    // The dialog signs the local account in at once; the success event follows on a later frame.
    public static void showLoginDialog()
    {
        loggedIn = true;
        Console.WriteLine("[twitter] login dialog: signed in");

        string name = username;
        PlayerLoop.Later(answerFrames, () => TwitterManager.RaiseLoginSucceeded(name));
    }

    public static void postStatusUpdate(string status)
    {
        Post(status, null);
    }

    public static void postStatusUpdate(string status, string pathToImage)
    {
        Post(status, pathToImage);
    }

    private static void Post(string status, string pathToImage)
    {
        lastStatusText = status;
        lastImagePath = pathToImage;

        bool canPost = loggedIn;

        PlayerLoop.Later(answerFrames, () =>
        {
            if (canPost)
            {
                postsSent++;
                Console.WriteLine("[twitter] posted \"" + status + "\"" + (pathToImage != null ? " with image " + pathToImage : ""));

                Dictionary<string, object> result = new Dictionary<string, object>();
                result["text"] = status;
                result["image"] = pathToImage;
                TwitterManager.RaiseRequestDidFinish(result);
            }
            else
            {
                Console.WriteLine("[twitter] post failed: not logged in");
                TwitterManager.RaiseRequestDidFail("not logged in");
            }
        });
    }
}
