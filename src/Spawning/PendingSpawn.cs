/*
 * Pairs a prefab to spawn with an optional power-up it drops on death.
 */
using UnityEngine;

namespace Spawning {
    public class PendingSpawn {
        public GameObject prefab;
        public GameObject powerup;
    }
}
