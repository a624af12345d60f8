/*
 * Unity component carrying a Domain.Tile record on its game object.
 */
using UnityEngine;
using Domain;



public class UserTile : BaseBehaviour
{
	public Domain.Tile TileData;
}
