/*
 * User subclass that adds no members of its own.
 */
namespace Domain.Vhorse
{
	public class VhorseUser : User
	{
	}
}
