/*
 * Monster generation data subclass with no members of its own.
 */
using Domain.Vhorse;

namespace Domain.Pelnevik
{
	public class PelnevikMonsterGenData : VhorseMonsterGenData
	{
	}
}
