/*
 * Associates named milestones with explicit level numbers, with None as zero.
 */
using UnityEngine;

public enum LevelNumbers{
	None = 0,
	FirstAmyloidLevel = 1,
	FirstProtectivedrugPickupLevel = 2,
	FirstHealthyCellLevel = 3,
	FirstAmyloid2ClusterLevel = 4,
	AmyloidBoss = 8,
	FirstUnhealthyCellLevel = 9,
	FirstSuperdrugPickupLevel = 11,
	UnhealthyCellBoss = 16,
	/// <summary>
	/// Declared after the value 16 yet valued 12, so declaration order carries no meaning here.
	/// </summary>
	FirstAmyloid4ClusterLevel = 12,
	FirstLewyBodyLevel = 17,
	LewyBodyBoss = 24
}
