using UnityEngine;

public class FireButton : MonoBehaviour {

    private GUITexture gui;
    public bool hit { get; private set; }

	void Start() {
		gui = GetComponent<GUITexture>();
	}

	void Update()
	{
       // Only the last touch decides hit, so an earlier touch on the button is overwritten by a
       // later one elsewhere.
       for (var i = 0; i < Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);
            var point = touch.position;
            hit = gui.HitTest(point) && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended;
        }
    }
}
