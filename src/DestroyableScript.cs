/*
 * Raises Destroyed from OnDestroy, which EventBus uses to unregister this object's event handlers.
 */
using System;
using UnityEngine;

public class DestroyableScript : MonoBehaviour, Destroyable
{
	public event EventHandler Destroyed;

	void OnDestroy()
	{
		var tmp = Destroyed;
		if(tmp != null)
			tmp(this, EventArgs.Empty);
	}
}
