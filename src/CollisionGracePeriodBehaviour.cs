/*
 * After a CollisionTriggeredEvent whose Sender is this GameObject, the object's material flickers
 * between full and half alpha every 0.2 seconds for 2 seconds, then returns to full alpha. A new
 * hit restarts the timer.
 */
using System;
using Events;
using UnityEngine;

public class CollisionGracePeriodBehaviour : DestroyableScript
{
	private float gracePeriod = 2f;
	private float flashSpeed = 0.2f;

	private float lastFlash;
	private bool visible = true;

	private float? timeHit;
	private Action<IEvent> collisionTriggeredEvent;

	public CollisionGracePeriodBehaviour()
	{
		collisionTriggeredEvent = e =>
		{
			var collisionEvent = e as CollisionTriggeredEvent;
			if(collisionEvent != null && gameObject == collisionEvent.Sender)
			{
				timeHit = Time.time;
				lastFlash = Time.time;
			}
		};
	}

	void Start()
	{
		EventBus.Register(this, typeof(CollisionTriggeredEvent), collisionTriggeredEvent);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Example: a hit at t = 5 toggles visibility at about 5.2, 5.4 and so on; the first frame
		// after t = 7 restores full alpha and clears timeHit, after which Update returns at once.
		if(!timeHit.HasValue)
			return;

		var now = Time.time;

		var particleSystem = gameObject.GetComponentInChildren<ParticleSystem>();

		if (now > timeHit + gracePeriod)
		{
			visible = true;
			timeHit = null;
		}
		else if (now > lastFlash + flashSpeed)
		{
			visible = !visible;
			lastFlash = now;
		}

		UpdateVisibility();
	}

	void UpdateVisibility()
	{
		// Update color in alpha
		var color = gameObject.GetComponent<Renderer>().material.color;
		color.a = visible ? 1 : 0.5f;
		gameObject.GetComponent<Renderer>().material.color = color;
	}
}
