/*
 * Drives the ship from button events on non-desktop devices. Update latches each button's pressed
 * state into keyDown on its down and up events. DoMovement then turns and thrusts from the latched
 * directions, and DoWeapons fires the gun and superdrug on every frame their button stays held.
 * Pressing pause opens the popup and skips the rest of that frame.
 */
using UnityEngine;

public class PlayerControllerICade : PlayerControllerBase
{
    private Gun gun;
    private ParticleSystem engine;
    private SuperdrugManager superdrugManager;
    private PopupPause popupPause;

    private float desktopMoveSpeed = 100000.0f;
    private float rotationSpeed = 150.0f;

    private const int UP = 0;
    private const int DOWN = 1;
    private const int LEFT = 2;
    private const int RIGHT = 3;
    private const int FIRE = 4; 
    private const int SUPERDRUG = 5;
	/// <summary>
	/// Holds state between frames, because only button-down and button-up edges are read; a slot
	/// stays true until its up event arrives.
	/// </summary>
	private bool[] keyDown = new bool[6]; // up, down, left, right, fire, superdrug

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
		if (SystemInfo.deviceType == DeviceType.Desktop)
		{
			this.enabled = false;
		}
	}

	void Update()
    {
        if (Input.GetButtonDown("Pause"))
        {
            popupPause.enabled = true;
            // Returning here skips movement and weapons on the frame pause is pressed.
            return;
		}

		if (Input.GetButtonDown("Up"))
		{
			keyDown[UP] = true;
		}
        else if (Input.GetButtonUp("Up"))
        {
			keyDown[UP] = false;
		}

		if (Input.GetButtonDown("Right"))
		{
			keyDown[RIGHT] = true;
		}
        else if (Input.GetButtonUp("Right"))
        {
			keyDown[RIGHT] = false;
		}

		if (Input.GetButtonDown("Down"))
		{
			keyDown[DOWN] = true;
		}
        else if (Input.GetButtonUp("Down"))
        {
			keyDown[DOWN] = false;
		}

		if (Input.GetButtonDown("Left"))
		{
			keyDown[LEFT] = true;
		}
        else if (Input.GetButtonUp("Left"))
        {
			keyDown[LEFT] = false;
		}

		if (Input.GetButtonDown("Shoot"))
		{
			keyDown[FIRE] = true;
		}
        else if (Input.GetButtonUp("Shoot"))
        {
			keyDown[FIRE] = false;
		}

		if (Input.GetButtonDown("Use Bomb"))
		{
			keyDown[SUPERDRUG] = true;
		}
        else if (Input.GetButtonUp("Use Bomb"))
        {
			keyDown[SUPERDRUG] = false;
		}

        DoMovement();
        DoWeapons();
    }

    void DoMovement()
    {
        int thrust = 0;
        // Pressing both opposite directions, or neither, cancels to zero thrust; turning below
        // follows the same rule.
        if (keyDown[UP] != keyDown[DOWN])
        {
            if (keyDown[UP])
            {
                thrust = 1;
            }
            else
            {
                thrust = -1;
            }
        }

        int turn = 0;
        if (keyDown[LEFT] != keyDown[RIGHT])
        {
            if (keyDown[LEFT])
            {
                turn = -1;
            }
            else
            {
                turn = 1;
            }
        }

        float fSpeed = thrust * desktopMoveSpeed;
        float fRotationSpeed = turn * rotationSpeed;

        fSpeed *= Time.deltaTime;
        fRotationSpeed *= Time.deltaTime;

        // Turn is negated so Left (-1) gives a positive z rotation; e.g. Left at 0.02 s frame time
        // rotates 3 degrees counterclockwise.
        transform.Rotate(0.0f, 0.0f, -fRotationSpeed);
        float fAngle = (transform.rotation.eulerAngles.magnitude - 90.0f) * Mathf.Deg2Rad;

        float dX = Mathf.Cos(fAngle) * fSpeed;
        float dY = Mathf.Sin(fAngle) * fSpeed;

        GetComponent<Rigidbody2D>().AddForce(new Vector2(-dX, -dY));

        // Holding Down gives negative speed, so the engine effect only plays while moving forward.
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

    void DoWeapons()
    {
		// Fires on every frame the button is held, not once per press.
		if (keyDown[FIRE])
		{
			gun.Fire();
		}

        if (keyDown[SUPERDRUG])
		{
			superdrugManager.FireSuperdrug();
		}
    }
}
