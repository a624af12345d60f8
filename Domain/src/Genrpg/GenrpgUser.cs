/*
 * Subclass of User adding no members; every field comes from User.
 */
namespace Domain.Genrpg
{
	public class GenrpgUser : User
	{
	}
}
