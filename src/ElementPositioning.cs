/*
 * Moves the object once, in Start, so it sits against the chosen screen edges. It works in screen
 * pixels and converts back to world space one unit in front of the main camera. When the object
 * has children, the leftmost child by renderer bounds supplies the width used for left and right
 * locking.
 */
using UnityEngine;
/// <summary>
/// Position elements in the scene relative to the screen
/// </summary>
public class ElementPositioning : MonoBehaviour
{
    public int marginPixels = 0;
    public bool lockScreenLeft = false;
    public bool lockScreenRight = false;
    public bool lockScreenTop = false;
    public bool lockScreenBottom = false;

    void Start()
    {
        Rect current = gameObject.ToScreenSpace(Camera.main);
        Log.Debug("Screen.width: " +Screen.width + ", Screen.height: " + Screen.height);
        Log.Debug("Got element size: " + current);
        var element = gameObject;
        if(gameObject.transform.childCount>0)
        {
            element = GetLeftMostElement();
        }
        Rect elementRect = element.ToScreenSpace(Camera.main);

        Vector3 position = Camera.main.WorldToScreenPoint(transform.position);
        float x = position.x;
        float y = position.y;

        // Example: an element 100 pixels wide with a margin of 10 gives x = 60. Right is applied
        // after left and top after bottom, so when both of a pair are set the later one wins.
        if (lockScreenLeft)
        {
            x = 0 + elementRect.width / 2 + marginPixels;
        }

        if (lockScreenBottom)
        {
            y = 0 + elementRect.height / 2 + marginPixels;
        }

        if (lockScreenRight)
        {
            // Example: a 1920-pixel screen, an element width of 100, an own width of 300 and a
            // margin of 10 give 1920 + 50 - 300 - 10 = 1660.
            x = Screen.width + element.ToScreenSpace(Camera.main).width / 2 - current.width - marginPixels;
        }

        if (lockScreenTop)
        {
            y = Screen.height - current.height / 2  - marginPixels;
        }

        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 1));
    }
    
    /// <summary>
    /// Needs at least one child, which Start checks first. On equal min x the earlier child is
    /// kept, since only a strictly smaller value replaces it.
    /// </summary>
    private GameObject GetLeftMostElement()
    {
        Transform leftMost = gameObject.transform.GetChild(0);
        
        foreach(Transform child in gameObject.transform)
        {
            // Every child needs a Renderer
            var childBoundsMinX = child.GetComponent<Renderer>().bounds.min.x;
            var leftMostBoundsMinX = leftMost.GetComponent<Renderer>().bounds.min.x;
            if( childBoundsMinX < leftMostBoundsMinX )
            {
                leftMost = child;
            }

        }
        
        Log.Debug("Left most element as x: " + leftMost.GetComponent<Renderer>().bounds.min.x + ", y: " + leftMost.GetComponent<Renderer>().bounds.min.y);
        return leftMost.gameObject;
    }
}
