/*
 * An enemy that chases the player. On start it is placed at startPosition and pushed toward the
 * player. After that, at random intervals of 1 to moveDelay seconds, it gets another push toward
 * the player's current position, limited on each axis to maxSpeed. A bullet or player contact
 * kills it, spawning a destruction effect and possibly showing the info popup.
 */
using Events;
using UnityEngine;

namespace Units
{
    /// <summary>
    /// <para>Asset: BloodCell_1280</para>
    /// </summary>
    public class LewyBody : BaseEnemy
    {
        public GameObject lewyBodyDestruct;
        public float timeSinceLastForce = 0.0f;
        public float moveDelay = 2.0f;


        private Vector3 diff;

        public override string Name { get { return "LewyBody"; } }
        public override Points PointsValue { get { return Points.LewyBodyDestroyed; } }

        protected void Start()
        {
            HookUpPauseEvents();

            Vector3 viewPostion = Camera.main.WorldToViewportPoint(startPosition);
            transform.position = Camera.main.ViewportToWorldPoint(viewPostion);
            Move();
        }

        // Update is called once per frame
        protected new void Update()
        {
            base.Update();

            timeSinceLastForce += Time.deltaTime;

            // A new threshold is drawn every frame. While frozen, no new pushes are applied.
            if ((timeSinceLastForce > UnityEngine.Random.Range(1.0f, moveDelay)) && isFrozen == false)
            {
                Move();
                timeSinceLastForce = 0.0f;
            }
            if (isFrozen)
            {
                // While frozen, the body is also stopped every frame.
                GetComponent<Rigidbody2D>().velocity = default(Vector2);
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            Object.Instantiate(lewyBodyDestruct, this.gameObject.transform.position,
                this.gameObject.transform.rotation);
            ShowInfoPopup();
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            GameObject collidedObject = collision.gameObject;

            if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER))
            {
                isDead = true;
            }
        }

        private void Move()
        {
            var player = GameObject.FindGameObjectWithTag(Tags.PLAYER);
            // With no player in the scene, no push is applied.
            if (player == null) return;
            var playerPos = player.transform.position;
            diff = playerPos - transform.position;
            // The offset is scaled and then limited on each axis. For example, with maxSpeed 10 an
            // offset of (0.5, -3) becomes (5, -30) and then (5, -10). Nearby players get weaker
            // pushes, and far ones get at most 10 per axis.
            diff *= maxSpeed;

            if (diff.x > maxSpeed)
                diff.x = maxSpeed;
            if (diff.x < -maxSpeed)
                diff.x = -maxSpeed;
            if (diff.y > maxSpeed)
                diff.y = maxSpeed;
            if (diff.y < -maxSpeed)
                diff.y = -maxSpeed;
            // The Vector3 is converted to a Vector2 here, which drops its z value.
            GetComponent<Rigidbody2D>().AddForce(diff);
        }
    }
}
