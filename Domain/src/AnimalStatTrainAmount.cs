namespace Domain
{
	/// <summary>
	/// What one kind of training adds to one stat.
	/// </summary>
	public class AnimalStatTrainAmount
	{
		public int AnimalStatTypeId { get; set; }
		public float Bonus { get; set; }
		public float Scale { get; set; }
	}
}
