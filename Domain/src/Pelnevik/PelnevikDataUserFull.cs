/*
 * Full user data subclass with no members of its own.
 */
namespace Domain.Pelnevik
{
	public class PelnevikDataUserFull : DataUserFull
	{
	}
}
