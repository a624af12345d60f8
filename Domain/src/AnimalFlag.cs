/*
 * Bit masks for an animal's Flags value; several can be set at once.
 */
namespace Domain
{
	/// <summary>
	/// Bits of Animal.Flags.
	/// </summary>
	public static class AnimalFlag
	{
		/// <summary>
		/// Test a bit with (flags &amp; Female) != 0.
		/// </summary>
		public const int Female = 1;
		public const int Tied = 2;
		public const int ForStud = 4;
		public const int TrainedToday = 8;
		public const int WildCaught = 32;
	}
}
