using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. It builds the one-object scene (Futile, then
/// JumpCarMain), runs frames of 1/60 s and turns typed commands into touches and keys.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame's time in seconds. "wait" divides by it and rounds: wait 0.5 runs 30 frames, and
    /// wait 0.005 (0.3 frames) runs none.
    /// </summary>
    private const float FRAME_TIME = 1.0f / 60.0f;

    /// <summary>
    /// The last touch position in pixels. "up" and a tap's release reuse it, so a release lands
    /// where the press was. Before any touch it is (0, 0).
    /// </summary>
    private static Vector3 _touchPixels;

    public static int Main(string[] args)
    {
        GooglePlayGames.PlayGamesPlatform.deviceSignedIn = Array.IndexOf(args, "--signed-in") >= 0;

        GameObject scene = new GameObject("Scene");
        scene.AddComponent<Futile>();
        scene.AddComponent<JumpCarMain>();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting on runs of spaces or tabs drops empty pieces. A blank line is skipped
            // without an echo.
            string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                continue;
            }

            // The echo comes before the command runs, so any output the command prints follows its
            // own line.
            Console.WriteLine("> " + line.Trim());

            if (parts[0] == "quit")
            {
                break;
            }

            if (!Run(parts))
            {
                Console.WriteLine("unknown command: " + line.Trim() + " (wait S, tap X Y, down X Y, move X Y, up, back, pause, resume, screen, quit)");
            }
        }

        // Reached both on "quit" and when input ends.
        PlayerLoop.Quit();
        return 0;
    }

    private static bool Run(string[] parts)
    {
        switch (parts[0])
        {
            case "wait":
                if (parts.Length < 2) return false;
                int frames = (int)Math.Round(Parse(parts[1]) / FRAME_TIME);
                for (int i = 0; i < frames; i++)
                {
                    PlayerLoop.RunFrame();
                }
                return true;

            case "tap":
                // A tap spends two frames: one with the touch held, then one released at the same
                // point, so the game sees a press followed by a release.
                if (!SetTouch(parts, true)) return false;
                PlayerLoop.RunFrame();
                Input.SetMouse(false, _touchPixels);
                PlayerLoop.RunFrame();
                return true;

            case "down":
            case "move":
                // "down" and "move" are identical: both hold the touch at the new point for one
                // frame.
                if (!SetTouch(parts, true)) return false;
                PlayerLoop.RunFrame();
                return true;

            case "up":
                Input.SetMouse(false, _touchPixels);
                PlayerLoop.RunFrame();
                return true;

            case "back":
                Input.SendKeyUp(KeyCode.Escape);
                PlayerLoop.RunFrame();
                return true;

            case "pause":
                // Pause and resume only send the message and run no frame.
                PlayerLoop.SendApplicationPause(true);
                return true;

            case "resume":
                PlayerLoop.SendApplicationPause(false);
                return true;

            case "screen":
                foreach (FStage stage in Futile.stages)
                {
                    ListNode(stage, 1.0f);
                }
                return true;
        }

        return false;
    }

    /// <summary>
    /// Points are Futile's (origin at the centre, y up); the input takes pixels from the bottom
    /// left corner.
    /// </summary>
    private static bool SetTouch(string[] parts, bool held)
    {
        if (parts.Length < 3) return false;

        float x = Parse(parts[1]);
        float y = Parse(parts[2]);
        // Shifts the centre origin to the bottom-left corner, then scales to pixels. With
        // halfWidth 480, halfHeight 320 and displayScale 2, the point (-100, 50) becomes (760,
        // 740).
        _touchPixels = new Vector3((x + Futile.screen.halfWidth) * Futile.displayScale,
                                   (y + Futile.screen.halfHeight) * Futile.displayScale, 0.0f);
        Input.SetMouse(held, _touchPixels);
        return true;
    }

    private static float Parse(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Lists a visible node and what it draws, in drawing order: sprites by element name, labels
    /// by text, buttons by their element name and label.
    /// </summary>
    private static void ListNode(FNode node, float parentAlpha)
    {
        // Alpha multiplies down the tree. A parent at 0.5 with a child at 0.01 gives 0.005, so the
        // child and everything under it are skipped.
        float alpha = parentAlpha * node.alpha;
        if (!node.isVisible || alpha < 0.01f)
        {
            return;
        }

        Vector2 position = node.LocalToGlobal(Vector2.zero);
        // "0.#" keeps at most one decimal: 12.34 prints as 12.3, and 5.0 as 5.
        string where = string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", position.x, position.y);
        string kind = node.GetType().Name;

        // Only the last branch recurses. A node that matches one of the first three checks is
        // printed as a single line, and its children are not listed.
        if (node is FButton)
        {
            FButton button = (FButton)node;
            string label = button.label != null ? " \"" + button.label.text + "\"" : string.Empty;
            Console.WriteLine(kind + " " + where + " " + button.sprite.element.name + label);
        }
        else if (node is FLabel)
        {
            Console.WriteLine(kind + " " + where + " \"" + ((FLabel)node).text + "\"");
        }
        else if (node is FSprite)
        {
            Console.WriteLine(kind + " " + where + " " + ((FSprite)node).element.name);
        }
        else if (node is FContainer)
        {
            FContainer container = (FContainer)node;
            for (int i = 0; i < container.GetChildCount(); i++)
            {
                ListNode(container.GetChildAt(i), alpha);
            }
        }
    }
}
