// Stand-in for the Tapjoy SDK's Android binding: installing it writes the user id from the scene's callbacks.
using System;

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static void Install()
        {
            var callbacks = UnityEngine.Object.FindObjectOfType<TapjoyRuntimeCallbacks>();
            Console.WriteLine("Tapjoy: installed" + (callbacks != null ? ", user id '" + callbacks.GetFyberUserId() + "'" : ""));
        }
    }
}
