namespace Domain
{
	public class AnimalStat
	{
		public int AnimalStatTypeId { get; set; }
		public float Base { get; set; }
		public float Bonus { get; set; }

		/// <summary>
		/// The current value: the base plus what training has added.
		/// </summary>
		public float Curr
		{
			get { return Base + Bonus; }
		}
	}
}
