/*
 * Places units in the scene from a queue of PendingSpawn entries, one every spawnDelay seconds
 * after GetStarted is called, and also on demand when a SpawnUnitEvent arrives. Positions come
 * from spawnLocation when it is set, or else from a random point on screen. Each spawned unit is
 * tracked in Spawned until its death action removes it and drops any paired power-up where it
 * died. Pause and resume events stop and restart the timed spawning, and IsFinished reports when
 * no enemy spawns remain queued.
 */
using Events;
using System.Collections.Generic;
using UnityEngine;
using Units;

namespace Spawning {

    public class UnitSpawner : DestroyableScript {

        public float spawnDelay;
        /// <summary>
        /// Filled from outside before GetStarted. Spawn dequeues one entry per tick.
        /// </summary>
        public Queue<PendingSpawn> PendingSpawns = new Queue<PendingSpawn>();
        public List<GameObject> Spawned = new List<GameObject>();

        private bool hasStarted;
        private bool isPaused;
        private bool isFinished;

        /// <summary>
        /// When set, every spawn uses this point. When null, each spawn picks a random screen
        /// position.
        /// </summary>
        public Vector3? spawnLocation;

        private void Start() {
            EventBus.Register(this, typeof(SpawnUnitEvent), (e) => {
                // The event's location applies to this one spawn only: the previous value is saved
                // and restored afterwards. Spawns from events carry no power-up.
                var spawnLocationToRestore = this.spawnLocation;
                if (((SpawnUnitEvent)e).SpawnLocation.HasValue) {
                    this.spawnLocation = ((SpawnUnitEvent)e).SpawnLocation;
                }
                this.SpawnUnit(((SpawnUnitEvent)e).Unit, null);
                this.spawnLocation = spawnLocationToRestore;
            });      
        }

        public void GetStarted() {
            Log.Debug("Starting repeating callback");
            // The first call comes after one delay, not at once, so a delay of 2 spawns at 2, 4
            // and 6 seconds. The method is named as a string, so renaming Spawn breaks this call.
            this.InvokeRepeating("Spawn", this.spawnDelay, this.spawnDelay);
            EventBus.Register(this, typeof(PauseEnemyMovementEvent), (e) => {
                isPaused = true;
            });

            EventBus.Register(this, typeof(ResumeEnemyMovementEvent), (e) => {
                isPaused = false;
            });
            hasStarted = true;
        }

        private void Spawn() {
            // A paused tick is skipped without dequeuing, so pausing delays the remaining units
            // instead of dropping them.
            if (isPaused) {
                return;
            }

            Log.Debug("Spawn!");
            if (PendingSpawns.Count == 0) {
                Log.Debug("Out of units to spawn");
                // CancelInvoke with no arguments stops every Invoke on this component, which ends
                // the repeating Spawn calls.
                this.CancelInvoke();
                return;
            }

            var unit = PendingSpawns.Dequeue();
            SpawnUnit(unit.prefab, unit.powerup);
        }

        private void SpawnUnit(GameObject unit, GameObject powerupToSpawn) {

            Log.Debug("Camera scale = " + Camera.main.transform.localScale.x + ", " + Camera.main.transform.localScale.y);

            float y, x;
            if (spawnLocation.HasValue) {
                y = spawnLocation.Value.y;
                x = spawnLocation.Value.x;
            }
            else {
                // A random screen x and a random screen y are converted separately through the
                // main camera, each with the other coordinate at 0, and combined into one world
                // point.
                y = Camera.main.ScreenToWorldPoint(new Vector3(0, Random.Range(0f, Camera.main.pixelHeight))).y;
                x = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(0f, Camera.main.pixelWidth), 0)).x;
            }

            Log.Debug("spawning position x = " + x + " y = " + y);
            GameObject newUnit = (GameObject)Instantiate(unit, new Vector3(x, y), this.transform.rotation);
            Spawned.Add(newUnit);
            var unitComponent = newUnit.GetComponent<BaseUnit>();
            unitComponent.OnSpawn();
            // The death action captures newUnit and the power-up prefab, so each unit removes
            // itself from Spawned and drops its own power-up at its position when it dies.
            unitComponent.OnDeathActions.Add((dying) => {
                Spawned.Remove(newUnit);
                if (powerupToSpawn != null) {
                    var powerup = (GameObject)Instantiate(powerupToSpawn, dying.transform.position, dying.transform.rotation);
                    var powerupComponent = powerup.GetComponent<BaseUnit>();
                    powerupComponent.startPosition = dying.transform.position;
                }                
            });

            unitComponent.startPosition = new Vector3(x, y);
        }

        public bool IsFinished() {
            if (!hasStarted) {
                return false;
            }
            if (!isFinished) {
                // Once true, isFinished stays true, even if entries are queued later.
                isFinished = PendingEnemySpawnCount() == 0;
            }
            return isFinished;
        }

        public int PendingEnemySpawnCount() {
            var count = 0;
            foreach (var pendingSpawn in PendingSpawns) {
                // A pending prefab counts as an enemy when it has a child transform named
                // EnemyTag.
                var enemyTag = pendingSpawn.prefab.transform.Find("EnemyTag");
                if (enemyTag != null) {
                    count++;
                }
            }
            return count;
        }

        private void OnDestroy() {
            Log.Debug("Destroyed");
        }
    }

}
