// Stand-in for the native Android plugin's alert dialog: the alert is written to the console and waits for an answer.
using System;

public static class AndroidNativeFunctions
{
    private static Action<DialogInterface> callback;

    public static void ShowAlert(string message, string title, string positive, string negative, string neutral, Action<DialogInterface> callback)
    {
        Console.WriteLine("Alert: " + title + " - " + message + " [" + positive + "] [" + negative + "]" + (neutral != null ? " [" + neutral + "]" : ""));
        AndroidNativeFunctions.callback = callback;
    }

    // Host side, not part of the plugin's API: the person answers the open alert.
    public static bool Answer(DialogInterface answer)
    {
        var pending = callback;
        if (pending == null)
            return false;
        callback = null;
        pending(answer);
        return true;
    }
}
