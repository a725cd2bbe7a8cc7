/*
 * Point amounts per game event, read by casting a member to int.
 */
using UnityEngine;

public enum Points{
	AmyloidDestroyed = 1,
	AmyloidClusterDestroyed = 2,
	AmyloidBossDestroyed = 250,

	/// <summary>
	/// The only negative value in this set.
	/// </summary>
	CellHealthyDestroyed = -25,
	CellHealthyRescued = 10,
	CellUnhealthyHealed = 25,
	CellUnhealthyBossHealed = 500,

	LewyBodyDestroyed = 5,
	LewyBodyBossDestroyed = 750,

	ProtectiveDrugCollected = 30,
	SuperDrugCollected = 30,
	TimeRemainingBonus = 10,
	LivesRemainingBonus = 200
}
