// Stand-in for the UniRate plug-in (UniRate): the rating prompt's labels and its event counting. No dialog:
// the prompt is printed when it would show.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    public delegate bool ShouldUniRatePromptForRatingDelegate();

    private static UniRate _instance;

    public string messageTitle = "Rate this app";
    public string message = "If you enjoy this app, would you mind taking a moment to rate it?";
    public string rateButtonLabel = "Rate It Now";
    public string cancelButtonLabel = "No, Thanks";
    public string remindButtonLabel = "Remind Me Later";

    // Events to log before the prompt may show.
    public int eventsUntilPrompt = 3;

    // Stand-in only, for tests: the events logged since the last prompt, and the prompts shown.
    public int eventCount;
    public int promptsShown;

    // Asked before the prompt shows; every handler must agree (no handler: it shows).
    public event ShouldUniRatePromptForRatingDelegate ShouldUniRatePromptForRating;

    // The one UniRate, made on first use (again after PlayerLoop.Reset).
    public static UniRate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UniRate").AddComponent<UniRate>();
            }
            return _instance;
        }
    }

    // Counts a significant event; once enough are counted the prompt shows, if allowed.
    public void LogEvent(bool canPromptForRating)
    {
        eventCount++;

        if (canPromptForRating && eventCount >= eventsUntilPrompt && ShouldPrompt())
        {
            ShowPrompt();
        }
    }

    private bool ShouldPrompt()
    {
        if (ShouldUniRatePromptForRating == null)
        {
            return true;
        }

        foreach (Delegate handler in ShouldUniRatePromptForRating.GetInvocationList())
        {
            if (!((ShouldUniRatePromptForRatingDelegate)handler)())
            {
                return false;
            }
        }

        return true;
    }

    private void ShowPrompt()
    {
        promptsShown++;
        // The count starts again, so the next prompt needs as many events again.
        eventCount = 0;

        Console.WriteLine("[rate prompt] " + messageTitle + ": " + message +
                          " [" + rateButtonLabel + "] [" + remindButtonLabel + "] [" + cancelButtonLabel + "]");
    }
}
