/*
 * Friend subclass adding nothing to the Friend class it extends.
 */
namespace Domain.Pelnevik
{
	public class PelnevikFriend : Friend
	{
	}
}
