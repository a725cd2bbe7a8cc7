/*
 * A boss that keeps LewyBody's chasing movement but takes many hits. Each bullet or player contact
 * while it is vulnerable costs one hit point. At 11, 21 and 31 remaining points it becomes
 * shielded for about five seconds, shown by a particle effect. It shows hit points on its
 * HealthBar and spawns Lewy bodies and healthy cells at random screen points on timers unless
 * paused. When its hit points run out, its death completes the game.
 */
using Events;
using Spawning;
using UnityEngine;

namespace Units
{
    public class LewyBodyBoss : LewyBody
    {
        public int maxHitPoints = 40;

        public float shieldTime = 0.0f;
        public GameObject healthyCellPrefab;
        public GameObject lewyBodyPrefab;
        const int shieldLength = 5;
        private ParticleSystem _invulnerableEffect;
        private HealthBar _healthBar;

        bool _isVulnerable = true;
        int _currentHitPoints = 0;
        private bool isPaused;

        float healthyCellSpawnRate = 15; // Seconds
        float healthyCellSpawnTimer = 0;

        float lewyBodySpawnRate = 5; // Seconds
        float lewyBodySpawnTimer = 0;



        public override string Name { get { return "LewyBodyBoss";}}
        public override Points PointsValue { get { return Points.LewyBodyBossDestroyed; } }


        /// <summary>
        /// LewyBody's start-up runs first, placing the boss at startPosition and giving it its
        /// first push toward the player.
        /// </summary>
        protected new void Start()
        {
            base.Start();
            _invulnerableEffect = GetComponentInChildren<ParticleSystem>();
            // The shield effect comes from a child ParticleSystem and stays off until the first
            // shield.
            _invulnerableEffect.Stop();
            _currentHitPoints = maxHitPoints;
            _healthBar = GetComponent<HealthBar>();
            EventBus.Register(this, typeof(PauseEnemyMovementEvent), unused => { isPaused = true; });
            EventBus.Register(this, typeof(ResumeEnemyMovementEvent), unused => { isPaused = false; });

        }



        protected new void Update()
        {
            base.Update();

            if (!_isVulnerable)
            {
                //tick
                shieldTime += Time.deltaTime;

                //check time
                if (shieldTime > shieldLength)
                {
                    _invulnerableEffect.Stop();
                    _isVulnerable = true;
                }
            }

            string text = "HP: " + _currentHitPoints.ToString();
            if (!string.Equals(text, _healthBar.Text, System.StringComparison.Ordinal))
            {
                this._healthBar.Text = text;
            }

            // Death is driven by the hit counter rather than the isDead flag. Die runs LewyBody's
            // OnDeath chain, which raises EnemyDiedEvent and spawns the destruction effect, and
            // then this class raises GameCompletedEvent.
            if (_currentHitPoints < 1)
            {
                Die();
            }

            lewyBodySpawnTimer += Time.deltaTime;
            if (lewyBodySpawnTimer >= lewyBodySpawnRate)
            {
                lewyBodySpawnTimer = 0;
                Spawn(UnitType.LB);
            }

            healthyCellSpawnTimer += Time.deltaTime;
            if (healthyCellSpawnTimer >= healthyCellSpawnRate)
            {
                healthyCellSpawnTimer = 0;
                Spawn(UnitType.HC);
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            EventBus.Raise(new GameCompletedEvent());
        }

        /// <summary>
        /// This handler is used instead of LewyBody's, so contact never kills the boss outright.
        /// Hits are counted only while it is vulnerable.
        /// </summary>
        void OnCollisionEnter2D(Collision2D collision)
        {
            var collidedObject = collision.gameObject;


            if (_isVulnerable)
            {
                if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER))
                {
                    ShowInfoPopup();
                    // The check comes before the decrement, so the hit that finds 11 points still
                    // counts. For example, 11 becomes 10 and then the shield goes up.
                    if (_currentHitPoints == 11 || _currentHitPoints == 21 || _currentHitPoints == 31)
                    {
                        _isVulnerable = false;
                        shieldTime = 0;
                        _invulnerableEffect.Play();
                    }

                    _currentHitPoints--;
                    EventBus.Raise(new CollisionTriggeredEvent(this.gameObject));
                }
            }
        }

        void Spawn(UnitType spawnType)
        {
            if (isPaused || isDead)
            {
                return;
            }
            float spawningY = Camera.main.ScreenToWorldPoint(new Vector3(0, UnityEngine.Random.Range(0f, Camera.main.pixelHeight))).y;
            float spawningX = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0f, Camera.main.pixelWidth), 0)).x;
            GameObject unit = null;

            if (spawnType == UnitType.LB)
            {
                unit = (GameObject)Instantiate(lewyBodyPrefab, this.transform.position, this.transform.rotation);
            }
            else if (spawnType == UnitType.HC)
            {
                unit = (GameObject)Instantiate(healthyCellPrefab, this.transform.position, this.transform.rotation);
            }
            // The unit is created at the boss's position, and the startPosition set here moves it
            // to the random point when its Start runs.
            BaseUnit spawnedUnit = unit.GetComponent<BaseUnit>();
            spawnedUnit.startPosition = new Vector3(spawningX, spawningY);
        }
    }
}
