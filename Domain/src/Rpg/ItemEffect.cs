namespace Domain.Rpg
{
	/// <summary>
	/// What an item adds to one stat (EffectTypeId is the stat type).
	/// </summary>
	public class ItemEffect
	{
		public int EffectTypeId { get; set; }
		public float Value { get; set; }
	}
}
