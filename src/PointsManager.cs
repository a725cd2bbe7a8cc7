/*
 * In arcade mode, turns gameplay events into score. Enemy deaths and cell rescues award the unit's
 * PointsValue truncated to an int, and drug pickups award fixed Points values, all through
 * GameStateManager.ScorePoints. The mode is checked once in Start, so in career mode this
 * component registers no handlers.
 */
using Events;

public class PointsManager : DestroyableScript
{
	public void Start()
	{
		if (GameStateManager.Instance.Mode == GameMode.Arcade)
		{
            System.Action<IEvent> enemyDied = (@event) => 
			{
                var evt = (EnemyDiedEvent)@event;
				GameStateManager.Instance.ScorePoints((int)evt.Unit.PointsValue);
            };

            System.Action<IEvent> cellRescued = (@event) => 
			{
                GameStateManager.Instance.ScorePoints((int)((CellRescuedEvent)@event).Unit.PointsValue);
            };

            System.Action<IEvent> protectivedrugCollected = (@event) => 
			{
				GameStateManager.Instance.ScorePoints((int)Points.ProtectiveDrugCollected);
            };

            System.Action<IEvent> superdrugColected = (@event) => 
			{
				GameStateManager.Instance.ScorePoints((int)Points.SuperDrugCollected);
            };

			EventBus.Register(this, typeof(EnemyDiedEvent), enemyDied);
			EventBus.Register(this, typeof(CellRescuedEvent), cellRescued);
			EventBus.Register(this, typeof(ProtectivedrugCollectedEvent), protectivedrugCollected);
			EventBus.Register(this, typeof(SuperdrugCollectedEvent), superdrugColected);
		}		
	}
}
