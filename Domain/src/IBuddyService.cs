namespace Domain
{
	/// <summary>
	/// The service behind the buddy commands (AddBuddy, AcceptBuddy, LoadMyBuddys, ...).
	/// </summary>
	public interface IBuddyService
	{
	}
}
