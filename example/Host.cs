/*
 * Builds the game or the lab scene, then reads standard input and runs each line as a command
 * until "quit", end of input or an engine quit request. Execute splits a line into the command
 * word and the rest. The rest is kept whole as the text for "click" and "type", and is also split
 * on spaces for commands that need a set number of arguments. Screen prints a plain-text dump of
 * what is found in the scene, built from the small formatting helpers at the end.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Loads a scene and plays it by commands from standard input, one a line.
/// </summary>
public static class Host
{
    public static int Main(string[] args)
    {
        // && binds tighter than ||, so this reads: no arguments, or a first argument that is
        // neither "game" nor "lab".
        if (args.Length == 0 || args[0] != "game" && args[0] != "lab")
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- game|lab [--debug] [--android]");
            return 1;
        }
        // The flag may stand anywhere in the arguments. It is set before the scene is built, so
        // anything that reads the platform during build or load already sees Android.
        if (args.Contains("--android"))
            Application.platform = RuntimePlatform.Android;
        if (args[0] == "game")
            Scenes.BuildGame(args.Contains("--debug"));
        else
            Scenes.BuildLab();

        string line;
        // QuitRequested is tested first, so no further line is read once the engine asks to quit.
        // A null from ReadLine means input has ended.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && Execute(line, Console.Out))
        {
        }
        return 0;
    }

    /// <summary>
    /// Does one command; false on quit. A command that can't be done says so.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A count of 2 splits only at the first space. For "type hello world", parts[0] is "type"
        // and arg is "hello world".
        var parts = line.Trim().Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        // Empty entries are dropped, so repeated spaces between arguments do no harm. "click Start
        // Button" gives two args, fails the Length == 1 guard and falls to the default message.
        var args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "":
                break;
            case "quit":
                return false;
            // If a when-guard fails, the case is skipped and the default prints the list of
            // commands. A malformed "wait" or "hold" therefore never runs.
            case "wait" when args.Length == 1 && Seconds(args[0], out var waitTime):
                EngineHost.Run(waitTime);
                break;
            // The key stays down for holdTime seconds of engine time and is then released, so a
            // key is never left held.
            case "hold" when args.Length == 2 && Enum.TryParse(args[0], out KeyCode key) && Seconds(args[1], out var holdTime):
                EngineHost.Press(key);
                EngineHost.Run(holdTime);
                EngineHost.Release(key);
                break;
            case "click" when args.Length == 1:
                // Only buttons that Buttons() reports as taking clicks can match. When names
                // repeat, the first match wins.
                var button = Buttons().FirstOrDefault(b => b.name == arg);
                if (button != null)
                    button.onClick.Invoke();
                else
                    output.WriteLine("No button " + arg + " is showing.");
                break;
            case "type":
                var field = Object.FindObjectOfType<InputField>();
                if (field != null)
                {
                    // The text is set and then onEndEdit fires, as when a user ends the edit. A
                    // bare "type" sets the empty string.
                    field.text = arg;
                    field.onEndEdit.Invoke(arg);
                }
                else
                    output.WriteLine("No input field is showing.");
                break;
            case "tap" when arg == "yes" || arg == "no":
                // Answer returns false when there is no dialog to answer.
                if (!AndroidNativeFunctions.Answer(arg == "yes" ? DialogInterface.Positive : DialogInterface.Negative))
                    output.WriteLine("No alert is open.");
                break;
            case "screen":
                Screen(output);
                break;
            default:
                output.WriteLine("Can't do \"" + line.Trim() + "\". Commands: wait S, hold LeftArrow|RightArrow|Z|Escape S, click NAME, type TEXT, tap yes|no, screen, quit.");
                break;
        }
        return true;
    }

    /// <summary>
    /// Prints what the screen shows: texts, buttons, rank progress, bumpers, camera, map and playing effects.
    /// </summary>
    private static void Screen(TextWriter output)
    {
        output.WriteLine("--- screen at " + F(Time.time) + " s");
        foreach (var text in Object.FindObjectsOfType<Text>())
            output.WriteLine(text.name + ": " + text.text);
        foreach (var text in Object.FindObjectsOfType<TMP_Text>())
            output.WriteLine(text.name + ": " + text.text);
        foreach (var field in Object.FindObjectsOfType<InputField>())
            output.WriteLine(field.name + " (input): " + field.text);
        if (Buttons().Any())
            output.WriteLine("Buttons: " + string.Join(", ", Buttons().Select(b => b.name)));
        foreach (var info in Object.FindObjectsOfType<RankingInfo>())
            output.WriteLine(info.progressImage.name + ": " + (info.progressImage.fillAmount * 100).ToString("0", CultureInfo.InvariantCulture) + "%");
        foreach (var bumper in Object.FindObjectsOfType<Bumper>())
        {
            // Each bumper made by Scenes.Body has a Truck child, which this line relies on.
            var truck = bumper.GetComponentInChildren<Truck>();
            var c = truck.BodyColor;
            // Hex truncates. A channel of 1 gives 255, which is "FF". A channel of 0.5 gives
            // 127.5, then 127, which is "7F".
            output.WriteLine("Bumper " + (bumper.Nickname ?? "(no name)") + ": level " + bumper.Level + ", colour #" + Hex(c.r) + Hex(c.g) + Hex(c.b)
                + ", at " + P(bumper.transform.position) + (truck.crown.activeSelf ? ", crowned" : ""));
        }

        var camera = Object.FindObjectOfType<MainCamera>();
        // This assumes a MainCamera exists. Both scenes build one.
        output.WriteLine("Camera: at " + P(camera.transform.position) + (camera.target != null ? ", on " + camera.target.name : ""));
        var groundManager = Object.FindObjectOfType<GroundManager>();
        if (groundManager != null && groundManager.CurrentMapName != null)
            output.WriteLine("Map: " + groundManager.CurrentMapName);
        foreach (var move in Object.FindObjectsOfType<UpAndDown>())
            output.WriteLine("Up and down: " + move.name + " at y " + F(move.transform.position.y));
        // Names of playing particle systems and of destructive trucks are pooled together and
        // grouped. Two "Spark" systems print as "Spark x2"; a single one prints as just "Spark".
        var effects = Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying).Select(p => p.name)
            .Concat(Object.FindObjectsOfType<DestructiveTruck>().Select(t => t.name))
            .GroupBy(name => name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key).ToArray();
        if (effects.Length > 0)
            output.WriteLine("Effects: " + string.Join(", ", effects));
    }

    /// <summary>
    /// The buttons that take a click: a hiding group stops taking them at once.
    /// </summary>
    private static Button[] Buttons() => Object.FindObjectsOfType<Button>()
        .Where(b => b.GetComponentInParent<CanvasGroup>() == null || b.GetComponentInParent<CanvasGroup>().blocksRaycasts).ToArray();

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale. NumberStyles.Float also
    /// accepts a sign and an exponent.
    /// </summary>
    private static bool Seconds(string text, out float seconds)
        => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);

    /// <summary>
    /// One decimal place, with "." as the separator: 12.34 prints as "12.3".
    /// </summary>
    private static string F(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);

    private static string P(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";

    /// <summary>
    /// The channel is clamped to 0..1 before scaling, so values out of range give "00" or "FF".
    /// </summary>
    private static string Hex(float channel) => ((int)(Mathf.Clamp01(channel) * 255f)).ToString("X2");
}
