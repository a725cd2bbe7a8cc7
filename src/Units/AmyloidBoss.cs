/*
 * A boss enemy that takes a set number of hits and shows its remaining hit points on a HealthBar.
 * Each time it drifts well off screen, it is moved to one of eight fixed points just outside the
 * edges and pushed across the screen with a large force and spin. Wrapping is turned off so that
 * leaving the screen starts a new pass. Each bullet or player contact costs one hit point and
 * raises a collision event. At zero it sets the death flag, and BaseUnit.Update then runs Die,
 * which spawns the destruction effect.
 */
using Events;
using UnityEngine;

namespace Units
{
    public class AmyloidBoss : BaseEnemy
    {
        public int maxHitPoints = 40;
        public float spawnThreshold = 0.25f;
        public GameObject amyloidDestruct;
        public GameObject amyloidPrefab;

        private int hitPoints;
        /// <summary>
        /// This value is passed to AddForce only once per pass, so it must be very large to carry
        /// the body across the screen.
        /// </summary>
        private float movementSpeed = 900000.0f;
        private bool firstThresholdReached = false;
        private bool secondThresholdReached = false;
        private bool thirdThresholdReached = false;
        private HealthBar healthBar;

        public AmyloidBoss()
            : base()
        {
            // Without this, BaseUnit.Update would wrap the boss back on screen and IsOffScreen
            // would never report true.
            supportsWrapping = false;
        }

        public override string Name { get { return "AmyloidBoss";}}
        public override Points PointsValue { get { return Points.AmyloidBossDestroyed; } }


        /// <summary>
        /// This start-up is used instead of BaseUnit's, so no random initial push or startPosition
        /// placement happens. Only the pause hooks, the hit points and the health bar are set up.
        /// </summary>
        protected void Start()
        {
            HookUpPauseEvents();
            hitPoints = maxHitPoints;
            this.healthBar = GetComponent<HealthBar>();
        }

        private void Update()
        {
            base.Update();

            //Move around the screen
            if (IsOffScreen())
            {
                // The range [0, 8) is split into eight bands of width 1, so each pass has about a
                // 1-in-8 chance. For example, 6.3 falls in the second band and the boss enters
                // from the top right, heading left.
                float rand = UnityEngine.Random.Range(0f, 8f);

                if ( rand > 7)   
                    MoveFromBottomLeftToBottomRight();
                else if (rand > 6)
                    MoveFromTopRightToTopLeft();
                else if (rand > 5)
                    MoveFromTopRightToBottomRight();
                else if (rand > 4)
                    MoveFromBottomLeftToTopLeft();
                else if (rand > 3)
                    MoveFromTopRightToBottomMiddle();
                else if (rand > 2)
                    MoveFromBottomLeftToTopMiddle();
                else if (rand > 1)
                    MoveFromTopMiddleToBottomMiddle();
                else
                    MoveFromMiddleRightToMiddleLeft();
            }

            string text = "HP: " + hitPoints.ToString();
            // The text is assigned only when it changes, so the health bar is not rewritten every
            // frame.
            if (!string.Equals(text, healthBar.Text, System.StringComparison.Ordinal))
            {
                this.healthBar.Text = text;
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            GameObject collidedObject = collision.gameObject;

            if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER))
            {
                ShowInfoPopup();

                Events.EventBus.Raise(new CollisionTriggeredEvent(this.gameObject));

                if (collidedObject.CompareTag(Tags.BULLET))
                {
                    UnityEngine.Object.Destroy(collidedObject);
                }

                hitPoints--;

                // The death flag is set only when the count reaches exactly zero. Any later hits
                // before Die runs just keep decrementing.
                if (hitPoints == 0)
                {
                    this.isDead = true;
                }

            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            UnityEngine.Object.Instantiate(amyloidDestruct, this.gameObject.transform.position,
                this.gameObject.transform.rotation);
        }
        
        private bool IsOffScreen()
        {    
            var viewPortPosition = Camera.main.WorldToViewportPoint(this.transform.position);
            // The visible area is 0 to 1 in viewport units. A margin of 0.25 on every side lets
            // the boss fully leave the screen before it is moved again.
            return (viewPortPosition.x > 1.25 || viewPortPosition.x < -0.25 || viewPortPosition.y > 1.25 || viewPortPosition.y < -0.25);
        }

        /// <summary>
        /// Stops the current motion, places the boss at the viewport point (positionX, positionY)
        /// and adds a push and a spin. For example, (1.2, 0.9) is just past the right edge near the
        /// top, and a negative x force sends it left.
        /// </summary>
        void Move(float velocityX, float velocityY, float positionX, float positionY)
        {
            Vector3 viewPortPosition = Camera.main.WorldToViewportPoint(this.transform.position);

            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().angularVelocity = 0f;

            viewPortPosition.x = positionX;
            viewPortPosition.y = positionY;
            // The x, y and z values read from the current position are all overwritten. A depth of
            // 1 sets how far in front of the camera the point is converted back to world space.
            viewPortPosition.z = 1f;


            GetComponent<Rigidbody2D>().AddForce(new Vector2(velocityX, velocityY));
            GetComponent<Rigidbody2D>().AddTorque(700000f);

            this.transform.position = Camera.main.ViewportToWorldPoint(viewPortPosition);
        }

        void MoveFromBottomLeftToBottomRight()
        {
            Move(movementSpeed, 0f, -0.2f, 0.1f);
        }

        void MoveFromTopRightToTopLeft()
        {
            Move(-movementSpeed, 0f, 1.2f, 0.9f);
        }

        void MoveFromTopRightToBottomRight()
        {
            Move(0f, -movementSpeed, 0.9f, 1.2f);
        }

        void MoveFromBottomLeftToTopLeft()
        {
            Move(0f, movementSpeed, 0.1f, -0.2f);
        }

        void MoveFromTopRightToBottomMiddle()
        {
            Move(-movementSpeed, -movementSpeed, 1.2f, 1.2f);
        }

        void MoveFromBottomLeftToTopMiddle()
        {
            Move(movementSpeed, movementSpeed, -0.2f, -0.2f);
        }

        void MoveFromTopMiddleToBottomMiddle()
        {
            Move(0f, -movementSpeed, 0.5f, 1.2f);
        }

        void MoveFromMiddleRightToMiddleLeft()
        {
            Move(-movementSpeed, 0f, 1.2f, 0.5f);
        }
    }
}
