/*
 * Converts a game object's renderer bounds into a GUI rectangle in screen pixels. An object with
 * children gets the combined x and y extent of every child's renderer, and its own renderer is
 * ignored. A childless object uses its own renderer. Each of these must have a Renderer, and the
 * corners are projected at z = 0.
 */
using System;
using UnityEngine;

public static class GameObjectExtensions
{
    public static Rect ToScreenSpace(this GameObject gameObject, Camera camera)
    {
        // get all the mins and max's
        if (gameObject.transform.childCount > 0)
        {
            // These start at the opposite extremes so the first child's bounds replace them.
            float xMin = float.MaxValue;
            float yMin = float.MaxValue;
            float xMax = float.MinValue;
            float yMax = float.MinValue;
            foreach (Transform child in gameObject.transform)
            {
                if (child.GetComponent<Renderer>().bounds.min.x < xMin)
                {
                    xMin = child.GetComponent<Renderer>().bounds.min.x;
                }

                if (child.GetComponent<Renderer>().bounds.min.y < yMin)
                {
                    yMin = child.GetComponent<Renderer>().bounds.min.y;
                }

                if (child.GetComponent<Renderer>().bounds.max.x > xMax)
                {
                    xMax = child.GetComponent<Renderer>().bounds.max.x;
                }

                if (child.GetComponent<Renderer>().bounds.max.y > yMax)
                {
                    yMax = child.GetComponent<Renderer>().bounds.max.y;
                }
            }
            
            Vector3 bottomLeft = camera.WorldToScreenPoint(new Vector3(xMin, yMin, 0)); // in pixels
            Vector3 topRight = camera.WorldToScreenPoint(new Vector3(xMax, yMax, 0)); // in pixels
            // Screen y grows upward while GUI Rect y grows downward, so the top edge is
            // Screen.height minus the projected top. E.g. height 600 and a top at 450 give y =
            // 150. The height is the absolute difference.
            return new Rect(bottomLeft.x,
                Screen.height - topRight.y,
                topRight.x - bottomLeft.x,
                Math.Abs(bottomLeft.y - topRight.y));
        }
        else
        {
            Vector3 bottomLeft = camera.WorldToScreenPoint(new Vector3(gameObject.GetComponent<Renderer>().bounds.min.x, gameObject.GetComponent<Renderer>().bounds.min.y, 0)); // in pixels
            Vector3 topRight = camera.WorldToScreenPoint(new Vector3(gameObject.GetComponent<Renderer>().bounds.max.x, gameObject.GetComponent<Renderer>().bounds.max.y, 0)); // in pixels
            return new Rect(bottomLeft.x,
                  Screen.height - topRight.y,
                  topRight.x - bottomLeft.x,
                  Math.Abs(bottomLeft.y - topRight.y));
        }
    }
}
