// Replacement for the Standard Assets CrossPlatformInputManager: axes set by the host's on-screen sticks.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static CrossPlatformInputManager() { Host.Resetting += axes.Clear; }

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static float GetAxisRaw(string name)
        {
            return axes.TryGetValue(name, out float value) ? value : 0f;
        }
    }
}
