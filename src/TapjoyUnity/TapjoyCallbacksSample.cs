/*
 * Runtime callbacks subclass that returns an empty string as the Fyber user id.
 */
using UnityEngine;
using TapjoyUnity;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        public override string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
