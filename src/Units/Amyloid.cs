/*
 * An enemy that is marked dead when it touches a bullet, the player or the unhealthy cell boss,
 * through either a physics collision or a trigger. Its death handler adds a destruction effect and
 * an info popup after the base enemy's handling.
 */
using UnityEngine;
using Events;

namespace Units
{
    public class Amyloid : BaseEnemy
    {
        public GameObject amyloidDestruct;

        public override Points PointsValue
        {
            get
            {
                return Points.AmyloidDestroyed;
            }

        }

        public override string Name
        {
            get
            {
                return "Amyloid";
            }
        }

        /// <summary>
        /// Solid collisions and trigger contacts are both handled, so the amyloid reacts either
        /// way; these handlers only set the flag.
        /// </summary>
        void OnCollisionEnter2D(Collision2D collision)
        {
            var collidedObject = collision.gameObject;
            if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER) || collidedObject.CompareTag(Tags.UNHEALHTY_CELL_BOSS))
            {
                this.isDead = true;

            }
        }

        void OnTriggerEnter2D(Collider2D collidedObject)
        {
            if (collidedObject.CompareTag(Tags.BULLET) || collidedObject.CompareTag(Tags.PLAYER) || collidedObject.CompareTag(Tags.UNHEALHTY_CELL_BOSS))
            {
                this.isDead = true;
            }
        }


        protected override void OnDeath()
        {
            base.OnDeath();
            // The destruction prefab is spawned at the amyloid's own position and rotation, after
            // the base class's death handling has run.
            Instantiate(amyloidDestruct, gameObject.transform.position, gameObject.transform.rotation);
            ShowInfoPopup();
        }


    }
}
