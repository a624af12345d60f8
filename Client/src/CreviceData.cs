/*
 * Holds a crevice's start and end cell coordinates and its size along each axis.
 */
using Domain;
using Domain.Rpg;

public class CreviceData
{
	public int xStart, yStart, xEnd, yEnd;
	public int xSize, ySize;

	public CreviceData ()
	{
	}
}
