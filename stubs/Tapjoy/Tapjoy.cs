// Stand-in for the Tapjoy SDK's API: events are written to the console.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
        {
            Console.WriteLine("Tapjoy: event " + category + "/" + name + " " + parameter1 + " " + parameter2 + " " + value);
        }
    }

    // The SDK asks the scene's instance for the user id.
    public abstract class TapjoyRuntimeCallbacks : MonoBehaviour
    {
        public virtual string GetFyberUserId()
        {
            return null;
        }
    }
}
