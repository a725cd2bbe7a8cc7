using UnityEngine;

public class FireButton : MonoBehaviour {

    private GUITexture gui;
    public bool hit { get; private set; }

	void Start() {
		gui = GetComponent<GUITexture>();
	}

	void Update()
	{
       // Any touch held on the button sets hit, whatever the other touches do.
       hit = false;
       for (var i = 0; i < Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);
            var point = touch.position;
            hit = hit || (gui.HitTest(point) && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended);
        }
    }
}
