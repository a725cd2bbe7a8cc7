/*
 * Wraps a transform to the opposite edge once it leaves the main camera's 0..1 viewport range.
 */
using UnityEngine;

public class ViewportWrapper : MonoBehaviour 
{
	public static void Wrap(Transform transform) 
	{
		Vector3 position = Camera.main.WorldToViewportPoint(transform.position);
		// Only one axis wraps per call: x=1.2, y=-0.1 resets x to 0 and leaves y.
		if (position.x > 1) 
		{
			position.x = 0;
		} 
		else if (position.x < 0) 
		{
			position.x = 1;
		} 
		else if (position.y > 1)
		{
			position.y = 0;
		} 
		else if (position.y < 0) 
		{
			position.y = 1;
		}
		transform.position = Camera.main.ViewportToWorldPoint (position); 
	}
}
