/*
 * Two play modes, with Career first so it is the default zero value.
 */
using UnityEngine;

public enum GameMode{
	Career,
	Arcade
}
