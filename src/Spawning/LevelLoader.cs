/*
 * Turns one level's entry in the "units" text resource into a spawn plan for the spawner. Load
 * first adjusts max speeds on three prefabs, then reads the level's comma-separated line and
 * expands its "count*UnitType" fields into prefabs. It splits these into enemies and power-ups and
 * hands the power-ups to enemies after shuffling. It returns the line's first field as the spawn
 * delay, together with the enemies as a queue of PendingSpawn entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Units;
using UnityEngine;

namespace Spawning {

    public class LevelLoader : MonoBehaviour {

        private const int LineOffset = 1;

        //unit prefabs
        public GameObject Amyloid;
        public GameObject AmyloidBoss;
        public GameObject AmyloidCluster2;
        public GameObject AmyloidCluster4;
        public GameObject LewyBody;
        public GameObject LewyBodyBoss;
        public GameObject HealthyCell;
        public GameObject UnhealthyCell;
        public GameObject UnhealthyCellBoss;
        public GameObject SuperdrugPickup;
        public GameObject ProtectivedrugPickup;

        public Tuple<float, Queue<PendingSpawn>> Load(int level) {            
            // This runs before any spawning because it writes into the prefabs themselves, so
            // every unit instantiated from them afterwards has the new speeds.
            SetMaxUnitSpeeds(level);
            var line = GetLevelLine(level);
            Log.Debug("Got line: " + string.Join(",", line));
            var unitTypes = GetUnits(line);
            
            var prefabUnits = unitTypes.Select(u => GetPrefab(u)).ToList();
            // Prefabs whose unit is neither an enemy nor a power-up are left out of both lists.
            // IsEnemy and IsPowerUp need a BaseUnit component on every prefab.
            var enemyUnits = prefabUnits.Where(IsEnemy).Select(o => new PendingSpawn {prefab = o}).ToList();
            var powerups = new Queue<GameObject>(prefabUnits.Where(IsPowerUp));
            RandomlyAssociatePowerUps(enemyUnits, powerups);

            // Field 0 of the line is the delay, parsed with the invariant culture, so it must use
            // a dot, as in 2.5.
            var spawnDelay = float.Parse(line[0], CultureInfo.InvariantCulture);
            return new Tuple<float, Queue<PendingSpawn>>(spawnDelay, new Queue<PendingSpawn>(enemyUnits));
        }

        private static void RandomlyAssociatePowerUps(List<PendingSpawn> pendingSpawns, Queue<GameObject> powerupsToDistribute) {
            // With more power-ups than enemies, the extras stay in the queue and are dropped. With
            // fewer, the enemies first in the shuffled order get one each. The second Shuffle sets
            // the spawn order, so the enemies holding power-ups aren't grouped at the front.
            pendingSpawns.Shuffle();
            foreach (var pendingSpawn in pendingSpawns) {
                if (powerupsToDistribute.Count > 0) {
                    pendingSpawn.powerup = powerupsToDistribute.Dequeue();
                }
            }
            pendingSpawns.Shuffle();
        }

        private static IEnumerable<UnitType> GetUnits(IList<string> line) {
            var result = new List<UnitType>();

            for (var i = 1; i < line.Count; i++) {
                var section = line[i];
                // Each field after the first reads count*type: "3*A" adds three UnitType.A
                // entries, and a count of 0 adds none without checking the type name. Enum.Parse
                // throws on an unknown name.
                var sectionPieces = section.Split('*');
                var countStr = sectionPieces[0];
                var count = int.Parse(countStr);
                var unitRef = sectionPieces[1];
                for (var x = 0; x < count; x++) {
                    var unitType = (UnitType)Enum.Parse(typeof(UnitType), unitRef);
                    result.Add(unitType);
                }
            }            
            return result;
        }

        private static string[] GetLevelLine(int level) {
            var txt = Resources.Load<TextAsset>("units");
            var text = Encoding.ASCII.GetString(txt.bytes);
            var lines = text.Split(';');
            // Levels are separated by ';' and numbered from 1, so level 1 reads the entry at index
            // 0.
            return lines[level - 1].Split(',');
        }

        private static bool IsEnemy(GameObject gameObject) {
            var component = gameObject.GetComponent<BaseUnit>();
            return component.IsEnemy;
        }

        private static bool IsPowerUp(GameObject gameObject) {
            var component = gameObject.GetComponent<BaseUnit>();
            return component.IsPowerUp;
        }

        private void SetMaxUnitSpeeds(int level) {
            // Math.Max sets a floor of 20, so levels up to 10 give 20 and level 15 gives 25. The
            // boss speed is 4 plus the level. The healthy cell gains one for every two levels
            // through integer division, so level 5 gives 6.
            SetUnitMaxSpeed(this.Amyloid, Math.Max(10 + level, 20));
            SetUnitMaxSpeed(this.AmyloidBoss, 4 + level);
            SetUnitMaxSpeed(this.HealthyCell, 4 + level / 2);
        }

        private static void SetUnitMaxSpeed(GameObject prefab, int maxSpeed) {
            var unit = prefab.GetComponent<BaseUnit>();
            unit.maxSpeed = maxSpeed;
        }

        private GameObject GetPrefab(UnitType type) {
            switch (type) {
                case UnitType.A: return this.Amyloid;
                case UnitType.A2: return this.AmyloidCluster2;
                case UnitType.A4: return this.AmyloidCluster4;
                case UnitType.AB: return this.AmyloidBoss;
                case UnitType.PD: return this.ProtectivedrugPickup;
                case UnitType.SD: return this.SuperdrugPickup;
                case UnitType.HC: return this.HealthyCell;
                case UnitType.UC: return this.UnhealthyCell;
                case UnitType.UCB: return this.UnhealthyCellBoss;
                case UnitType.LB: return this.LewyBody;
                case UnitType.LBB: return this.LewyBodyBoss;
                default:
                    // An unknown type logs a warning and falls back to the Amyloid prefab instead
                    // of failing.
                    Log.Warning("Could not identify correct prefab for type: " + type);
                    return this.Amyloid;
            }
        }
    }

}
