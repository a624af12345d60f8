namespace Domain.Vhorse
{
	/// <summary>
	/// Zone type ids the horse game uses for its own zones.
	/// </summary>
	public enum VhorseZoneType
	{
		UserTrainingCourse = 100,
	}
}
