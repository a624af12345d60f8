namespace Domain.Rpg
{
	public class MonsterType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		/// <summary>
		/// The item type a monster of this type drops when killed; 0 for none.
		/// </summary>
		public int LootItemTypeId { get; set; }
	}
}
