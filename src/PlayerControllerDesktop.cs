/*
 * Drives the ship from desktop input axes and buttons. Each frame it checks the pause and bomb
 * buttons and fires on the frame Shoot is pressed. It turns by the horizontal axis and pushes the
 * Rigidbody2D along the facing angle by the vertical axis. Start finds the gun, engine particles,
 * superdrug manager and pause popup in the scene.
 */
using UnityEngine;

public class PlayerControllerDesktop : PlayerControllerBase
{
    private Gun gun;
    private ParticleSystem engine;
    private SuperdrugManager superdrugManager;
    private PopupPause popupPause;

    private float desktopMoveSpeed = 100000.0f;
    private float rotationSpeed = 150.0f;

    protected override void Start()
    {
        base.Start();
		gun = GameObject.FindObjectOfType<Gun>();
        engine = GameObject.FindGameObjectWithTag(Tags.ENGINE).GetComponent<ParticleSystem>();
        superdrugManager = GameObject.FindObjectOfType<SuperdrugManager>();
        popupPause = GameObject.FindObjectOfType<PopupPause>();
	}

	void OnEnable()
	{
		// Only desktop devices keep this controller; any other device type disables it each time
		// it is enabled.
		if (SystemInfo.deviceType != DeviceType.Desktop)
		{
			this.enabled = false;
		}
	}

	void Update()
	{
        if (Input.GetButton("Pause"))
        {
            popupPause.enabled = true;
        }

        if (Input.GetButton("Use Bomb"))
        {
            superdrugManager.FireSuperdrug();
        }

		// Gun
        if (Input.GetButtonDown("Shoot"))
		{
			gun.Fire();
		}

		// Movement
		float fSpeed = Input.GetAxis("Vertical") * desktopMoveSpeed;
		float fRotationSpeed = Input.GetAxis("Horizontal") * rotationSpeed;

		// Scaling by frame time keeps turn and thrust rates per second, e.g. a full right axis at
		// 0.02 s frame time gives 3 degrees of turn.
		fSpeed *= Time.deltaTime;
		fRotationSpeed *= Time.deltaTime;

		transform.Rotate(0.0f, 0.0f, -fRotationSpeed);
        float fAngle = (transform.rotation.eulerAngles.magnitude - 90.0f) * Mathf.Deg2Rad;

        float dX = Mathf.Cos(fAngle)* fSpeed;
        float dY = Mathf.Sin(fAngle) * fSpeed;

        GetComponent<Rigidbody2D>().AddForce(new Vector2(-dX, -dY));

		// The engine effect plays only while thrusting forward; reversing or idling stops it.
		if (fSpeed > 0.0f)
		{
			engine.Play();
		}
		else
		{
			engine.Stop();
		}

		ViewportWrapper.Wrap(transform);
	}
}
