/*
 * Marks a unit as a power-up rather than an enemy, with no death behaviour of its own.
 */
namespace Units
{
    public abstract class BasePowerUp : BaseUnit
    {
        public override bool IsEnemy
        {
            get { return false; }
        }

        public override bool IsPowerUp
        {
            get { return true; }
        }
    }
}
