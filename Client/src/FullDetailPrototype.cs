using UnityEngine;
using Domain.Rpg;

/// <summary>
/// Keeps track of a detail type and where it came from.
/// </summary>


public class FullDetailPrototype {
	/// <summary>
	/// Plant entry from the zone itself.
	/// </summary>
	public ZonePlantType zonePlant;
	/// <summary>
	/// Plant entry from the zone type.
	/// </summary>
	public ZonePlantType zoneTypePlant;
	public PlantType plantType;
	public DetailPrototype proto;
	public int noiseSeed;
	public int index;
}
