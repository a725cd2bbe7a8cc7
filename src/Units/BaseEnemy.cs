/*
 * Marks a unit as an enemy rather than a power-up. On death it raises EnemyDiedEvent after the
 * base death handling.
 */
using Events;

namespace Units
{
    public abstract class BaseEnemy : BaseUnit
    {
        public override bool IsEnemy
        {
            get { return true; }
        }

        public override bool IsPowerUp
        {
            get { return false; }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            EventBus.Raise(new EnemyDiedEvent(this));
        }
    }
}
