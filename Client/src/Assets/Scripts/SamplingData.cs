namespace Assets.Scripts
{
	/// <summary>
	/// What SamplingService.PlanePoissonSample draws: up to Count points inside the rectangle
	/// XMin..XMax, YMin..YMax, at least MinSeparation apart, trying MaxAttemptsPerItem random
	/// places per wanted point, from Seed.
	/// </summary>
	public class SamplingData
	{
		public int Count { get; set; }
		public int MaxAttemptsPerItem { get; set; }
		public double MinSeparation { get; set; }
		public double XMin { get; set; }
		public double XMax { get; set; }
		public double YMin { get; set; }
		public double YMax { get; set; }
		public int Seed { get; set; }
	}
}
