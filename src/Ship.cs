/*
 * Controls the player ship. It handles collisions with enemy-tagged objects, the temporary
 * protection from protective drugs, the healing effect near the unhealthy-cell boss, and
 * respawning. On a collision, if any drugs remain, it raises ProtectivedrugUsedEvent, and its own
 * handler turns protection on. Otherwise it raises a hit event, spawns a wreck and starts
 * DieAndRespawn. Protection lasts protectionTime seconds, counted in Update. Setting IsDead makes
 * the next Update destroy the ship.
 */
using System;
using System.Collections;
using Events;
using UnityEngine;

public class Ship : DestroyableScript
{
	public LevelManager levelManager;
	private ParticleSystem healingEffect;

	public GameObject shipDestruct;

	public bool IsDead { get; set; }

	/// <summary>
	/// Stored in a field so the same delegate instance is registered with EventBus.
	/// </summary>
	private Action<IEvent> protectivedrugUsedEvent;
	public bool protectionActive;
	public float protectionCounter;
	public float protectionTime = 8.0f;

	public ParticleSystem protectivedrugEffect;

	void Start()
	{
		Debug.Log("Starting Ship");

		protectivedrugEffect = GameObject.FindGameObjectWithTag(Tags.PROTECTIVEDRUG_EFFECT).GetComponent<ParticleSystem>();
		protectivedrugEffect.Stop();

		healingEffect = GameObject.FindGameObjectWithTag(Tags.HEALING_EFFECT).GetComponent<ParticleSystem>();
		healingEffect.Stop();

		protectivedrugUsedEvent = delegate(IEvent @event)
		{
			var protectionEffect = GameObject.FindGameObjectWithTag(Tags.PROTECTIVEDRUG_EFFECT);
			var protectionParticleSystem = protectionEffect.GetComponent<ParticleSystem>();
			protectionParticleSystem.Play();
			protectionActive = true;
		};
		EventBus.Register(this, typeof(ProtectivedrugUsedEvent), protectivedrugUsedEvent);

	}

	void Update()
	{
		if (protectionActive)
		{
			// After protectionTime runs out, protection turns off. On the next frame the else
			// branch stops the effect and resets the counter.
			protectionCounter += Time.deltaTime;
			if (protectionCounter > protectionTime)
			{
				protectionActive = false;
			}
		}
		else
		{
			if (protectivedrugEffect != null && protectivedrugEffect.isPlaying)
			{
                protectivedrugEffect.Stop();
                // The counter is reset only here, while the effect is still playing.
                protectionCounter = 0.0f;
			}
		}


		if (IsDead)
		{
			Die();
		}
	}

	/// <summary>
	/// True for the 2 seconds after a hit, so that no further hits count.
	/// </summary>
	bool isInGracePeriod;

	void OnCollisionEnter2D(Collision2D collision)
	{
		// While protection is active, a collision neither counts as a hit nor uses another drug.
		if (!isInGracePeriod && !protectionActive)
		{
			if (collision.gameObject.CompareTag(Tags.AMYLOID) ||
				collision.gameObject.CompareTag(Tags.AMYLOID_CLUSTER) ||
				collision.gameObject.CompareTag(Tags.UNHEALHTY_CELL) ||
				collision.gameObject.CompareTag(Tags.LEWY_BODY) ||
				collision.gameObject.CompareTag(Tags.AMYLOID_BOSS) ||
				collision.gameObject.CompareTag(Tags.LEWY_BODY_BOSS)
			)
			{
				if (GameStateManager.Instance.PowerupProtectivedrugs > 0)
				{
					EventBus.Raise(new ProtectivedrugUsedEvent());
				}
				else
				{
					Log.Debug("Collided with: " + this.name);
					EventBus.Raise(new PlayerHitEvent(this));
					Instantiate(shipDestruct, gameObject.transform.position, gameObject.transform.rotation);
					StartCoroutine(DieAndRespawn());
				}
			}
		}
	}

	IEnumerator DieAndRespawn()
	{
		// Set first, so collisions during the respawn are ignored.
		isInGracePeriod = true;

		EventBus.Raise(new PauseEnemyMovementEvent());

		GetComponent<Renderer>().enabled = false;
		// The ship moves to the fixed point (0.5, 0.5, 0) with no rotation.
		transform.position = new Vector3(0.5f, 0.5f, 0f);
		transform.rotation = Quaternion.identity;
		GetComponent<Renderer>().enabled = true;

		EventBus.Raise(new CollisionTriggeredEvent(gameObject));

		// Enemy movement stays paused for these 2 seconds and then resumes.
		yield return new WaitForSeconds(2f);

		EventBus.Raise(new ResumeEnemyMovementEvent());

		isInGracePeriod = false;
	}

	void OnTriggerEnter2D(Collider2D collidedObject)
	{
		if (collidedObject.CompareTag(Tags.UNHEALHTY_CELL_BOSS))
		{
			// Plays only while the ship is inside the boss's trigger area; OnTriggerExit2D stops
			// it.
			healingEffect.Play();
		}
	}

	void OnTriggerExit2D(Collider2D collidedObject)
	{
		if (collidedObject.CompareTag(Tags.UNHEALHTY_CELL_BOSS))
		{
			healingEffect.Stop();
		}
	}

	private void Die()
	{
		EventBus.Raise(new PlayerDiedEvent());
		Instantiate(shipDestruct, gameObject.transform.position, gameObject.transform.rotation);
		// Destroying the object ends Update, so Die runs only once.
		Destroy(gameObject);
	}
}
