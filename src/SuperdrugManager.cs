using Events;
using Units;
using UnityEngine;

/// <summary>
/// Fires a held superdrug: every enemy on screen dies through its own death path, so deaths,
/// points and statistics follow as for a kill. The unhealthy cell boss is healed, not killed, so it is left alone.
/// </summary>
public class SuperdrugManager : MonoBehaviour
{
    public void FireSuperdrug()
    {
        if (GameStateManager.Instance.PowerupSuperdrugs <= 0)
        {
            return;
        }

        EventBus.Raise(new SuperdrugUsedEvent());

        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(Tags.ENEMY))
        {
            BaseUnit unit = enemy.transform.root.GetComponent<BaseUnit>();
            if (unit != null && !(unit is CellUnhealthyBoss))
            {
                unit.Die();
            }
        }
    }
}
