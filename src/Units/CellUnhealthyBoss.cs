/*
 * A boss cell that the player heals by staying in contact with it. While the player is inside its
 * trigger, one heal point is removed every half second, and reaching zero completes the level.
 * Amyloid units entering its trigger cost hit points, and losing all of them ends the game. It
 * also spawns amyloids and healthy cells at random screen points on timers, spawning amyloids
 * faster as healing progresses. Its HealthBar shows hit points and the heal percentage, and pause
 * events stop spawning as well as movement.
 */
using System.Text;
using Events;
using UnityEngine;
using Spawning;

namespace Units
{
    /// <summary>
    /// <para>Asset: BrainCell_896324_1280</para>
    /// </summary>
    public class CellUnhealthyBoss : Cell
    {
        public GameObject cellDestruct;
        public GameObject amyloidPrefab;
        public GameObject healthyCellPrefab;

        public int StartingHealPoints = 100;
        public int StartingHitPoints = 20;

        private int healPoints;

        private HealthBar healthBar;

        private float amyloidSpawnRate = 5; // Seconds
        private float amyloidSpawnTimer = 0;

        private float healthyCellSpawnRate = 30; // Seconds
        private float healthyCellSpawnTimer = 0;

        private bool isBeingHealed;
        private float healRate = .5f; // Seconds
        private float healTimer;
        private int hitPoints;
        private bool isPaused;

        public override string Name { get { return "CellUnhealthyBoss"; } }
        public override Points PointsValue { get { return Points.CellUnhealthyBossHealed; } }

        /// <summary>
        /// This start-up is used instead of Cell's, so no startPosition placement or first push
        /// happens here.
        /// </summary>
        void Start()
        {
            HookUpPauseEvents();
            healPoints = StartingHealPoints;
            hitPoints = StartingHitPoints;
            healthBar = GetComponent<HealthBar>();
            // These handlers are registered in addition to the ones from HookUpPauseEvents. They
            // only track the paused state that Spawn checks.
            EventBus.Register(this, typeof(PauseEnemyMovementEvent), unused => { isPaused = true; });
            EventBus.Register(this, typeof(ResumeEnemyMovementEvent), unused => { isPaused = false; });

        }


        protected new void Update()
        {
            base.Update();
            if (isBeingHealed)
            {
                healTimer += Time.deltaTime;
                // With healRate 0.5 and 100 starting heal points, the player needs about 50
                // seconds of contact. Resetting the timer to 0 drops any overshoot.
                if (healTimer > healRate)
                {
                    healTimer = 0;
                    healPoints--;
                    // Healed only schedules destruction, so the rest of this Update still runs.
                    // The healPoints check in Spawn stops any further spawning.
                    if (healPoints == 0)
                    {
                        Healed();
                    }
                }
            }

            // (initialHealth - health)/ initialHealth) * 100%
            double healingPercentage = ((double)(StartingHealPoints - healPoints) / StartingHealPoints) * 100.0;

            // For example, 60 heal points left out of 100 is 40% healed, so amyloids spawn every
            // 4.5 seconds. Heal points only go down, so the rate only speeds up. Until 25% is
            // passed, the rate stays at its starting 5 seconds.
            if (healingPercentage > 75)
            {
                amyloidSpawnRate = 3.5f;
            }
            else if (healingPercentage > 50)
            {
                amyloidSpawnRate = 4f;
            }
            else if (healingPercentage > 25)
            {
                amyloidSpawnRate = 4.5f;
            }
            
            StringBuilder text = new StringBuilder();
            text.AppendLine("HP: " + hitPoints.ToString());
            text.AppendLine("Healed: " + healingPercentage.ToString() + "%");

            if (!string.Equals(text.ToString(), healthBar.Text, System.StringComparison.Ordinal))
            {
                this.healthBar.Text = text.ToString();
            }


            //Spawning
            amyloidSpawnTimer += Time.deltaTime;
            // The timer resets even when Spawn returns early, such as while paused, so that
            // interval's spawn is skipped rather than delayed.
            if (amyloidSpawnTimer >= amyloidSpawnRate)
            {
                amyloidSpawnTimer = 0;
                Spawn(UnitType.A);
            }

            healthyCellSpawnTimer += Time.deltaTime;
            if (healthyCellSpawnTimer >= healthyCellSpawnRate)
            {
                healthyCellSpawnTimer = 0;
                Spawn(UnitType.HC);
            }
        }

        void OnTriggerEnter2D(Collider2D collidedObject)
        {
            // The popup check runs for every trigger contact, whatever its tag.
            ShowInfoPopup();
            if (collidedObject.CompareTag(Tags.AMYLOID) || collidedObject.CompareTag(Tags.AMYLOID_CLUSTER))
            {
                hitPoints--;
                EventBus.Raise(new CollisionTriggeredEvent(this.gameObject));

                if (hitPoints == 0)
                {
                    this.isDead = true;
                }
            }
            else if (collidedObject.CompareTag(Tags.PLAYER))
            {
                // Resetting the timer means the first heal point comes only after a full interval
                // of contact. Leaving stops healing but keeps the progress made.
                healTimer = 0;
                isBeingHealed = true;
            }
        }

        void OnTriggerExit2D(Collider2D collidedObject)
        {
            if (collidedObject.CompareTag(Tags.PLAYER))
            {
                isBeingHealed = false;
            }
        }

        /// <summary>
        /// This does not call the base OnDeath, so EnemyDiedEvent is not raised here; losing this
        /// boss raises GameOverEvent instead.
        /// </summary>
        protected override void OnDeath()
        {
            EventBus.Raise(new GameOverEvent("The unhealthy cell died, you must heal it in order to complete the level!"));
            Object.Instantiate(cellDestruct, this.gameObject.transform.position,
                this.gameObject.transform.rotation);
        }

        void Healed()
        {
            EventBus.Raise(new GameCompletedEvent());
            Object.Instantiate(cellDestruct, this.gameObject.transform.position,
               this.gameObject.transform.rotation);
            Destroy(gameObject);
        }

        void Spawn(UnitType spawnType)
        {
            // No spawning while paused, after death, or once fully healed.
            if (isPaused || isDead || healPoints == 0)
            {
                return;
            }

            Log.Debug("UNHEALTHY CELL Camera scale = " + Camera.main.transform.localScale.x + ", " + Camera.main.transform.localScale.y);
            // A random point on screen, in world units, becomes the unit's startPosition.
            float spawningY = Camera.main.ScreenToWorldPoint(new Vector3(0, UnityEngine.Random.Range(0f, Camera.main.pixelHeight))).y;
            float spawningX = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0f, Camera.main.pixelWidth), 0)).x;
            Log.Debug("UNHEALTHY CELL spawning position x = " + spawningX + " y = " + spawningY);
            GameObject unit = null;

            if (spawnType == UnitType.A)
            {
                unit = (GameObject)Instantiate(amyloidPrefab, this.transform.position, this.transform.rotation);
            }
            else if (spawnType == UnitType.HC)
            {
                unit = (GameObject)Instantiate(healthyCellPrefab, this.transform.position, this.transform.rotation);
            }
            // The unit is created at the boss's position. Its Start then moves it to the random
            // startPosition set here.
            BaseUnit spawnedUnit = unit.GetComponent<BaseUnit>();
            spawnedUnit.startPosition = new Vector3(spawningX, spawningY);
        }
    }
}
