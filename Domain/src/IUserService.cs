namespace Domain
{
	public interface IUserService
	{
		User CreateNewUser(GameState gs);
		User Load(string id, IRepositoryFactory repoFact);
		bool Save(User user, IRepositoryFactory repoFact, string id = "");
		IUserStub LoadStubBy(GameState gs, string field, string value);
		void CheckDailyBonus(GameState gs);

		/// <summary>
		/// The checks below return an error text, or an empty string when the input is fine.
		/// </summary>
		string EmailError(GameState gs, string email, string networkName);
		string PasswordError(GameState gs, string password);
		string ScreenNameError(GameState gs, string name, string networkName);

		bool SaveRanchName(GameState gs, string name);
		bool SendCurrencyToUser(GameState gs, string userId, long currencyTypeId, long quantity, string reason);
		bool SendNotificationToUser(GameState gs, int notificationTypeId, long actionId1, long actionId2, string userId, string amount);
	}
}
