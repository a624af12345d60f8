namespace Domain
{
	/// <summary>
	/// A breed's (or class's) starting value for one stat and how it scales training and event
	/// scores.
	/// </summary>
	public class BreedStat
	{
		public int AnimalStatTypeId { get; set; }
		public float BaseValue { get; set; }
		public float EventScoreBonus { get; set; }
		public float EventScoreScale { get; set; }
		public float TrainingBonus { get; set; }
		public float TrainingScale { get; set; }
	}
}
