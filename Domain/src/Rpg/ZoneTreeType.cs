/*
 * Tree type id with chance, frequency and amplitude scales, each defaulting to 1.
 */
namespace Domain.Rpg
{
	public class ZoneTreeType
	{
		public int TreeTypeId { get; set; }
		public float ChanceScale { get; set; }
		public float FrequencyScale { get; set; }
		public float AmplitudeScale { get; set; }

		public ZoneTreeType()
		{
			ChanceScale = 1;
			FrequencyScale = 1;
			AmplitudeScale = 1;
		}
	}
}
