// Stand-in for the Unity engine's UnityEngine.Audio namespace: Game.cs imports it and uses
// nothing from it. A namespace exists for the compiler only when it holds a type.
namespace UnityEngine.Audio
{
    internal static class Placeholder
    {
    }
}
