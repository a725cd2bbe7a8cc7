/*
 * Tracks a gun that heats up as it fires and cools down over time. Fire spawns a bullet only when
 * the fire interval has passed, the gun is not overheated and enemy movement is not paused. Each
 * shot adds heat, capped at 100, and reaching 100 locks the gun for a timeout. Update advances the
 * timers, ends the lock and sheds heat in steps. Every temperature change and every shot is raised
 * on the event bus.
 */
using Events;
using UnityEngine;

public class Gun : DestroyableScript
{
    public Rigidbody2D bullet;
    public float speed = 5;
    public float fireRate = 0.5f;

    private float timer;
    private GameObject rootGameObject;
    private float cooldownRate = 0.1f;
    private float cooldownTimer;
    private float cooldownUnit = 2.0f;
    private float overheatTimer;
    private float overheatRate = 15.0f;
    private float overheatTimeout = 3.0f;
    private bool overheated;
    private float temperature;
    private bool isPaused;

    void Start(){
        EventBus.Register(this, typeof(PauseEnemyMovementEvent), (e) => isPaused = true);
        EventBus.Register(this, typeof(ResumeEnemyMovementEvent), (e) => isPaused = false);
    }

    void Awake()
    {
        rootGameObject = transform.root.gameObject;
    }

    void Update()
    {
        if (isPaused)
            return;
        
        timer += Time.deltaTime;
        cooldownTimer += Time.deltaTime;

        if (overheated)
        {
            overheatTimer += Time.deltaTime;
            cooldownTimer = 0; //prevent cooldown while overheating
        }
        else
            overheatTimer = 0;

        if (overheated && overheatTimer >= overheatTimeout)
        {
            overheatTimer = 0;
            overheated = false;
        }

        // Cooling sheds 2 units every 0.1 s, about 20 per second, so a full 100 drains in roughly
        // 5 s once the 3 s overheat lock has ended.
        if (cooldownTimer >= cooldownRate && !overheated)
        {
            float newTemp = temperature - cooldownUnit;
            cooldownTimer = 0;
            float oldTemperature = temperature;
            temperature = Mathf.Max(0, newTemp);

            if (temperature != oldTemperature)
                EventBus.Raise(new GunTemperatureChangedEvent(temperature));
        }
    }

    public void Fire () 
	{
	    if (isPaused)
	        return;

        if (timer < fireRate)
            return;

        if (overheated)
            return;

	    float oldTemperature = temperature;
        // From cold, seven shots reach the cap: 6 × 15 = 90, then 105 is clamped to 100, which
        // sets overheated.
        float temporaryNewTemp = temperature + overheatRate;
        temperature = Mathf.Min(temporaryNewTemp, 100);
        overheated = (temperature == 100);

        if (temperature != oldTemperature)
            EventBus.Raise(new GunTemperatureChangedEvent(temperature));

        timer = 0;
        // The bullet spawns half a unit ahead along the gun's up axis and takes the root object's
        // rotation.
        var bulletObject = Instantiate(bullet, transform.position + transform.up / 2, rootGameObject.transform.rotation) as Rigidbody2D;
	    bulletObject.velocity = transform.up * speed;

        EventBus.Raise(new GunShotEvent());
	}
}
