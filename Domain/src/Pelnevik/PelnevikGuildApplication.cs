/*
 * Guild application subclass that adds no members to its base.
 */
using Domain.Vhorse;

namespace Domain.Pelnevik
{
	public class PelnevikGuildApplication : VhorseGuildApplication
	{
	}
}
