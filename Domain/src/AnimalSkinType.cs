namespace Domain
{
	public class AnimalSkinType
	{
		public int Id { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// The user a private skin belongs to; 0 for a skin anyone may have.
		/// </summary>
		public long OwnerId { get; set; }
	}
}
