// Stand-in for Unity's sample input code (UnitySampleAssets.CrossPlatformInput): it hands the
// virtual axes and buttons on to the engine stand-in's Input.
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return Input.GetAxis(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
        public static bool GetButtonUp(string name) { return Input.GetButtonUp(name); }
    }
}
