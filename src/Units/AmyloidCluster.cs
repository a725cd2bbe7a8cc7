/*
 * An enemy that dies when it touches a bullet, the player or the unhealthy-cell boss, through
 * either a collision or a trigger contact. On death it spawns a destruction effect and two copies
 * of the next-smaller prefab where it stood.
 */
using Events;
using UnityEngine;

namespace Units
{
    public class AmyloidCluster : BaseEnemy
    {
        public GameObject nextSizeDown;
        public GameObject amyloidDestruct;


        public override string Name { get { return "AmyloidCluster";}}
        public override Points PointsValue { get { return Points.AmyloidClusterDestroyed; } }
        
        void OnCollisionEnter2D(Collision2D collision)
        {
            var collidedObject = collision.gameObject;

            if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER) || collidedObject.CompareTag(Tags.UNHEALHTY_CELL_BOSS))
            {
                isDead = true;
            }
        }

        /// <summary>
        /// Handles the same tags for contacts with colliders that are set as triggers, which do not
        /// reach OnCollisionEnter2D.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collidedObject)
        {

            if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER) || collidedObject.CompareTag(Tags.UNHEALHTY_CELL_BOSS))
            {
                isDead = true;
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            Object.Instantiate(amyloidDestruct, this.gameObject.transform.position,
                this.gameObject.transform.rotation);

            // Both copies are created at this unit's position. Each startPosition is set right
            // after Instantiate, before the new unit's Start runs, so that Start can use it for
            // placement. The z value is left at 0.
            var small1 = (GameObject)Instantiate(nextSizeDown, this.gameObject.transform.position,
                this.gameObject.transform.rotation);
            BaseUnit smallAmyloid1 = small1.GetComponent<BaseUnit>();
            smallAmyloid1.startPosition = new Vector3(this.gameObject.transform.position.x,
                this.gameObject.transform.position.y);

            var small2 = (GameObject)Instantiate(nextSizeDown, this.gameObject.transform.position,
                this.gameObject.transform.rotation);
            BaseUnit smallAmyloid2 = small2.GetComponent<BaseUnit>();
            smallAmyloid2.startPosition = new Vector3(this.gameObject.transform.position.x,
                this.gameObject.transform.position.y);

        }
    }
}
