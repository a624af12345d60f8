/*
 * Enumeration whose only value is Unknown, zero.
 */
namespace Domain.Vhorse
{
	public enum VhorseGuildAnimalTier
	{
		Unknown = 0,
	}
}
