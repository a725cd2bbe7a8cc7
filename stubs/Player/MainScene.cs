// Stands in for the engine's player: MainScene's objects (the level, the ship, the units).
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        private static void BuildMain()
        {
            throw new System.NotImplementedException("MainScene comes with the gameplay issue");
        }
    }
}
