/*
 * An unhealthy cell that is healed by a bullet hit or by touching the player. Either contact marks
 * it dead, and its death spawns a morph effect and a healthy cell in its place.
 */
using Events;
using UnityEngine;

namespace Units
{
    /// <summary>
    /// <para>Asset: BrainCell_896324_1280</para>
    /// </summary>
    public class CellUnhealthy : Cell
    {
        public GameObject cellMorph;
        public GameObject healthyCell;

        public override string Name { get { return "CellUnhealthy"; } }
        public override Points PointsValue { get { return Points.CellUnhealthyHealed; } }

        void OnCollisionEnter2D(Collision2D collision)
        {
            GameObject collidedObject = collision.gameObject;

            if (collidedObject.CompareTag(Tags.BULLET))
            {
                isDead = true;
            }
            else if (collidedObject.CompareTag(Tags.PLAYER))
            {
                isDead = true;
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            Object.Instantiate(cellMorph, this.gameObject.transform.position,
                this.gameObject.transform.rotation);

            var healthyObject = (GameObject)Instantiate(healthyCell, this.gameObject.transform.position,
                this.gameObject.transform.rotation);
            // startPosition is set before the new cell's Start runs, so Cell.Start places it where
            // this cell was.
            BaseUnit healthy = healthyObject.GetComponent <BaseUnit>() ;
            healthy.startPosition = new Vector3(this.gameObject.transform.position.x,
                this.gameObject.transform.position.y);
            ShowInfoPopup();
        }
    }
}
