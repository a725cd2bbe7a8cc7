/*
 * Turns touches into a virtual thumbstick. The first touch that begins on the left half of the
 * screen becomes the stick, and its drag from the starting point steers and thrusts the ship
 * through HandleTouchInput. Any other finger with a tap fires the gun. OnGUI draws the ring at the
 * stick origin and the thumb at the clamped finger position. A shake event fires the superdrug,
 * and releasing the stick stops the engine effect.
 */
using Events;
using UnityEngine;

public class PlayerControllerTouch : PlayerControllerBase
{
    /// <summary>
    /// Finger id of the stick touch, or -1 when no stick is active.
    /// </summary>
    private int leftFingerId;
    /// <summary>
    /// Origin of the stick in screen pixels; an x of zero doubles as the no-stick marker, so the
    /// Began check below can claim the stick only while it is clear.
    /// </summary>
    private Vector2 leftHandStartPosition;
    private Vector2 currentPosition;
    public Texture2D thumb;
    public Texture2D rotateRing;
    public Texture2D movementRing;
    private bool showThumb;
    private Gun gun;
    private ParticleSystem engine;
    private SuperdrugManager superdrugManager;

    private float touchMoveSpeed = 120000.0f;
    private float maxSpeed = 20.0f;

    protected override void Start()
    {
        base.Start();
		gun = GameObject.FindObjectOfType<Gun>();
		engine = GameObject.FindGameObjectWithTag(Tags.ENGINE).GetComponent<ParticleSystem>();
		superdrugManager = GameObject.FindObjectOfType<SuperdrugManager>();

		EventBus.Register(this, typeof(ShakeDetectedEvent), (e =>
		{
			superdrugManager.FireSuperdrug();
		}));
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
		int touchCount = Input.touchCount;
		int halfScreenWidth = Screen.width / 2;

		if (touchCount == 0)
		{
			// With no touches, every stick field resets so the next left-half touch starts fresh.
			leftHandStartPosition = new Vector2();
			leftFingerId = -1;
			showThumb = false;
            engine.Stop();
		}
		else
		{
			foreach (Touch touch in Input.touches)
			{
				// Lifting the stick finger resets the stick, even while other fingers stay down.
				if (touch.fingerId == leftFingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
				{
					leftHandStartPosition = new Vector2();
					leftFingerId = -1;
					showThumb = false;
					engine.Stop();
					continue;
				}

				if (touch.phase == TouchPhase.Began)
				{
					if (touch.position.x < halfScreenWidth && leftHandStartPosition.x == 0)
					{
						leftHandStartPosition = touch.position;
						leftFingerId = touch.fingerId;
						showThumb = true;
						continue;
					}
				}

				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					if (touch.fingerId == leftFingerId)
					{
						HandleTouchInput(touch.position);
					}
				}

				// Each other touch with a positive tapCount fires on every frame it is processed,
				// including a left-half touch that begins while the stick is taken.
				if (touch.fingerId != leftFingerId)
				{
					if (touch.tapCount > 0)
					{
						gun.Fire();
					}
				}
			}
		}

		ViewportWrapper.Wrap(transform);
	}
	
	void OnEndGame()
	{
		this.enabled = false;
	}

	void OnGUI()
	{
		// Hidden while time is stopped; GUI y runs downward, hence Screen.height minus the touch
		// y.
		if ( this.showThumb && Time.timeScale != 0.0f )
		{
			// Integer halves of the texture size serve as the drawn thumb size, so the thumb shows
			// at half its width and height, centred on currentPosition.
			float thumbFingerAdjust = thumb.width / 2;
			float thumbFingerAdjustY = thumb.height / 2;
			float thumbTop = Screen.height - (currentPosition.y + thumbFingerAdjustY / 2.0f);

			GUI.DrawTexture( new Rect( leftHandStartPosition.x - rotateRing.width / 2.0f, Screen.height - (leftHandStartPosition.y + rotateRing.height / 2.0f ), rotateRing.width, rotateRing.height ), rotateRing);
			GUI.DrawTexture( new Rect(currentPosition.x - thumbFingerAdjust / 2.0f, thumbTop, thumbFingerAdjust, thumbFingerAdjustY ), thumb);
		}
	}
	
	void HandleTouchInput(Vector2 position)
	{
		// Pixel thresholds: the finger must be more than 5 px from the origin on an axis to turn
		// the ship and more than 55 px to thrust, and offsets are clamped to 105 px.
		int radiusAccuracy = 5;
		int thumbRadiusAccuracy = 55;
		int actualRadius = 105;

		Vector2 direction = new Vector2();

		// Offsets point from the finger back to the origin, so the forces below are negated to
		// push toward the finger.
		float x = leftHandStartPosition.x - position.x;
		float y = leftHandStartPosition.y - position.y;

		float adjustedX = 0;
		float adjustedY = 0;

		x = Mathf.Clamp(x, -actualRadius, actualRadius);
		y = Mathf.Clamp(y, -actualRadius, actualRadius);

		if (x > thumbRadiusAccuracy)
		{
			adjustedX = x - thumbRadiusAccuracy;
		}
		else if (x < thumbRadiusAccuracy * -1)
		{
			adjustedX = x + thumbRadiusAccuracy;
		}

		if (y > thumbRadiusAccuracy)
		{
			adjustedY = y - thumbRadiusAccuracy;
		}
		else if (y < thumbRadiusAccuracy * -1)
		{
			adjustedY = y + thumbRadiusAccuracy;
		}

		// Thrust scales over the 50 px past the deadzone; e.g. x = 80 gives adjustedX 25 and
		// direction.x 0.5, and since x never exceeds 105 the ratio stays within ±1.
		float adjustedRadius = actualRadius - thumbRadiusAccuracy;

		if (x > thumbRadiusAccuracy || x < thumbRadiusAccuracy * -1 || y > thumbRadiusAccuracy || y < thumbRadiusAccuracy * -1)
		{
			direction = new Vector2(Mathf.Clamp(adjustedX / adjustedRadius, -2, 2), Mathf.Clamp(adjustedY / adjustedRadius, -2, 2));
			
			float forceX = direction.x * touchMoveSpeed * Time.deltaTime * -1;
			float forceY = direction.y * touchMoveSpeed * Time.deltaTime * -1;

            //limit the speed
            if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) <= maxSpeed && Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) <= maxSpeed)
            {
                // While either velocity component is over maxSpeed, no force is added and the
                // engine effect is left as it was.
                GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX, forceY));
                engine.Play();
            }
        }
		else
		{
			engine.Stop();
		}
		
		if (x > radiusAccuracy || x < radiusAccuracy * -1 || y > radiusAccuracy || y < radiusAccuracy * -1)
		{
			Vector2 delta = position - leftHandStartPosition;
			// Atan2 gives the drag direction in degrees; subtracting 90 turns the ship's local up
			// axis toward the finger.
			float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
		}

		// Stores the finger position clamped to the 105 px square, which OnGUI uses to place the
		// thumb.
		currentPosition = new Vector2(leftHandStartPosition.x - x, leftHandStartPosition.y - y);
	}
}
