/*
 * Event payloads for the event bus: a collision with its sender object, a gun temperature, a unit
 * to spawn with an optional position, and empty marker events for pausing or resuming enemy
 * movement and for finishing the tutorial.
 */
using Events;
using UnityEngine;

namespace Events
{
	class CollisionTriggeredEvent : IEvent
	{
		public CollisionTriggeredEvent(GameObject sender)
		{
			Sender = sender;
		}

		public GameObject Sender { get; private set; }
	}

	class PauseEnemyMovementEvent : IEvent
	{
	}

	class ResumeEnemyMovementEvent : IEvent
	{
	}

	class GunTemperatureChangedEvent : IEvent
	{
		public GunTemperatureChangedEvent(float temperature)
		{
			Temperature = temperature;
		}

		public float Temperature { get; private set; }
	}

	class SpawnUnitEvent : IEvent
	{
		public SpawnUnitEvent(GameObject unit, Vector3? spawnLocation = null)
		{
			Unit = unit;
			SpawnLocation = spawnLocation;
		}

		public GameObject Unit { get; private set; }
		public Vector3? SpawnLocation { get; private set; }
	}

	class TutorialCompletedEvent : IEvent
	{
	}
}
