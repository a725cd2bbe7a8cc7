/*
 * Turns controller buttons into GUI focus moves. Update records at most one directional press per
 * frame in keyDown, and the next OnGUI call consumes one flag and asks FocusManager to move focus.
 * The Pause button enables the PopupPause found at start, if there is one.
 */
using UnityEngine;

public class FocusController : MonoBehaviour
{
    private const int UP = 0;
    private const int DOWN = 1;
    private const int LEFT = 2;
    private const int RIGHT = 3;

    private PopupPause popupPause;
    private readonly bool[] keyDown = new bool[]{false,false,false,false,false,false};

    private void Start()
    {
        popupPause = FindObjectOfType<PopupPause>();
    }

    private void Update()
    {
        if (Input.GetButtonDown("Pause") && popupPause != null)
        {
            popupPause.enabled = true;
        }

        // Up is taken on release, while the other directions are taken on press.
        if (Input.GetButtonUp("Up"))
        {
            keyDown[UP] = true;
        }
        else if (Input.GetButtonDown("Right"))
        {
            keyDown[RIGHT] = true;
        }
        else if (Input.GetButtonDown("Down"))
        {
            keyDown[DOWN] = true;
        }
        else if (Input.GetButtonDown("Left"))
        {
            keyDown[LEFT] = true;
        }
    }

    void OnGUI()
    {
        // Flags stay set until consumed here, one per call, checked in the order up, down, left,
        // right.
        if (keyDown[UP])
        {
            FocusManager.FocusUp();
            keyDown[UP] = false;
        }
        else if (keyDown[DOWN])
        {
            FocusManager.FocusDown();
            keyDown[DOWN] = false;
        }
        else if (keyDown[LEFT])
        {
            FocusManager.FocusLeft();
            keyDown[LEFT] = false;
        }
        else if (keyDown[RIGHT])
        {
            FocusManager.FocusRight();
            keyDown[RIGHT] = false;
        }
    }
}
