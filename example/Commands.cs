// Turns one typed command into what the player's touch screen and keys would do, then runs the frames.
using System;
using System.Globalization;
using System.Linq;
using GameBase;
using UnityEngine;

static class Commands
{
    public static void Run(string line)
    {
        // Splits off the first word only, so "click Play Button" gives "click" and "Play Button".
        // A blank or all-space line gives no parts and returns at once.
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return;
        // A command without an argument gets an empty string, which wait, hold and drag then fail
        // to parse.
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        // Only parse failures are reported as a bad argument: float.Parse throws FormatException,
        // and Enum.Parse throws ArgumentException for a key name it doesn't know. Any other
        // exception goes on to the caller.
        try
        {
            Do(parts[0], arg);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            Host.Output("bad argument for " + parts[0] + ": " + arg);
        }
    }

    static void Do(string command, string arg)
    {
        switch (command)
        {
            case "wait":
                Host.Wait(Number(arg));
                break;
            // Holds the mouse for the given time, releases it, then steps once more so that the
            // release is seen.
            case "hold":
                Host.HoldMouse(true);
                Host.Wait(Number(arg));
                Host.HoldMouse(false);
                Host.Step();
                break;
            case "click":
                if (!Host.Click(arg))
                    Host.Output("no active button " + arg);
                Host.Step();
                break;
            case "key":
                // Key names match case-insensitively, so "space" and "Space" both give
                // KeyCode.Space.
                Host.PressKey(Enum.Parse<KeyCode>(arg, true));
                Host.Step();
                break;
            case "drag":
                if (!Host.Drag(Number(arg)))
                    Host.Output("nothing to drag");
                Host.Step();
                break;
            case "look":
                Look();
                break;
            case "quit":
                Host.QuitRequested = true;
                break;
            default:
                Host.Output("unknown command " + command);
                break;
        }
    }

    /// <summary>
    /// Invariant culture keeps "0.5" valid on every locale, while "0,5" throws and is reported as a
    /// bad argument.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Look()
    {
        // Uses Unity's object truth test, so the state line is left out when no GameManager
        // exists.
        if (GameManager.instance)
            Host.Output("state: " + GameManager.instance.CurrGameState);
        // Empty texts are skipped and newlines flattened, so each text takes one output line. Only
        // interactable buttons are listed, each name once.
        foreach (var t in Host.Texts().Where(t => t.text != ""))
            Host.Output("  " + t.name + ": " + t.text.Replace("\n", " "));
        Host.Output("buttons: " + string.Join(", ", Host.Buttons().Where(b => b.interactable).Select(b => b.name).Distinct()));
    }
}
