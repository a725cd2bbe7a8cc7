/*
 * A healthy cell that the player should rescue rather than shoot. A bullet marks it dead. Touching
 * the player raises CellRescuedEvent and starts a collect animation: the cell shrinks and moves
 * toward the player until its scale drops below zero, and then it is destroyed.
 */
using Events;
using UnityEngine;

namespace Units
{
    public class CellHealthy : Cell
    {
        public GameObject cellDestruct;
        public float collectShrinkRate = 2f;
        public float collectMoveSpeed = 8f;

        private bool collected = false;

        public override string Name { get { return "CellHealthy"; } }
        /// <summary>
        /// Points depend on how the cell left play: destroyed if the death flag is set, rescued
        /// otherwise.
        /// </summary>
        public override Points PointsValue { get { return isDead ? Points.CellHealthyDestroyed : Points.CellHealthyRescued; } }

        public void Update()
        {
            // While collected, the base Update is skipped, so no wrapping, movement or death
            // handling takes place.
            if (collected)
            {
                transform.localScale -= Vector3.one * Time.deltaTime * collectShrinkRate;
                transform.position = Vector3.MoveTowards(transform.position, GameObject.FindGameObjectWithTag(Tags.PLAYER).transform.position, collectMoveSpeed * Time.deltaTime);

                // For example, a scale of 1 with a shrink rate of 2 drops below zero after about
                // half a second.
                if (transform.localScale.x < 0)
                {
                    // The object is destroyed directly, not through Die, so OnDeath and the
                    // OnDeathActions callbacks do not run for a rescued cell.
                    Destroy(this.gameObject);
                }
            }
            else
            {
                base.Update();
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            GameObject collidedObject = collision.gameObject;

            if (collidedObject.CompareTag(Tags.BULLET))
            {
                isDead = true;
            }
            else if (collidedObject.CompareTag(Tags.PLAYER))
            {
                // Repeated contacts during the collect animation do not raise the rescue event
                // again.
                if (!collected)
                {
                    Rescue();
                }
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            Object.Instantiate(cellDestruct, this.gameObject.transform.position, this.gameObject.transform.rotation);
            ShowInfoPopup();
        }

        void Rescue()
        {
            collected = true;
            EventBus.Raise(new CellRescuedEvent(this));
            ShowInfoPopup();
        }
    }
}
