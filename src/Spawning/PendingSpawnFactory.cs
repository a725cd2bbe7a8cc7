/*
 * Offers a static GetPendingSpawn that returns null.
 */
using Units;
using UnityEngine;

namespace Spawning {
    public class PendingSpawnFactory{


        public static PendingSpawn GetPendingSpawn() {
            return null;
        }

    }
}
