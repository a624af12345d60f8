namespace Domain.Vhorse
{
	/// <summary>
	/// The database row of a horse game user; SecondName is the ranch name.
	/// </summary>
	public class VhorseDataUser : DataUser
	{
	}
}
