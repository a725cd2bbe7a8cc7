/*
 * A power-up that, when the player touches it, raises ProtectivedrugCollectedEvent and is removed
 * at once through Die. Its death shows the info popup the first time.
 */
using Events;
using UnityEngine;

namespace Units
{
    /// <summary>
    /// Type of Protective enhancement
    /// </summary>
    public class ProtectivedrugPickup : BasePowerUp
    {
        public override string Name { get { return "ProtectiveDrugPickup";}}
        public override Points PointsValue { get { return Points.ProtectiveDrugCollected; } }

        void OnCollisionEnter2D(Collision2D collision)
        {
            GameObject collidedObject = collision.gameObject;

            if (collidedObject.CompareTag(Tags.PLAYER))
            {
                EventBus.Raise(new ProtectivedrugCollectedEvent());
                // Die is called directly during the collision callback rather than through the
                // isDead flag.
                Die();
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            ShowInfoPopup();
        }
    }
}
