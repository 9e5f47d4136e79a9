using UnityEngine;

namespace MELDENEX
{
    /// <summary>
    /// Draws the lines that DebugX's extension methods compute; the caller hands one in.
    /// </summary>
    public interface IDrawer
    {
        void DrawLine(Vector3 from, Vector3 to, Color color, float duration);
    }
}
