/*
 * Star award categories, with None as the zero default followed by four criteria.
 */
using UnityEngine;
public enum StarType
{
	None,
	LevelComplete,
	WithinTimeLimit,
	LimitOnDamageTaken,
	MinimumAccuracy
}
