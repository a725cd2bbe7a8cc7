/*
 * Lets callers subscribe to a Destroyed event on any implementing object, whatever its concrete
 * type.
 */
using UnityEngine;


public interface Destroyable
{
	event System.EventHandler Destroyed;
}
