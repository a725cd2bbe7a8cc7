using UnityEngine;
namespace Spawning{
	/// <summary>
	/// Member names are short codes; the trailing comments give the unit each one spawns.
	/// </summary>
	internal enum UnitType{
		A,  // Amyloid1
		A2, // Amyloid2
		A4, // Amyloid4
		AB, // AmyloidBoss
		PD, // ProtectiveDrugPickup
		SD, // SuperDrugPickup
		HC, // HealthyCell
		UC, // UnhealthyCell
		UCB,// UnhealthyCellBoss
		LB, // LewyBody
		LBB // LewyBodyBoss
	}
}
