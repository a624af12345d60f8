namespace Domain
{
	/// <summary>
	/// How strongly one body shape (blend shape) is applied to a breed.
	/// </summary>
	public class BreedMesh
	{
		public int AnimalMeshTypeId { get; set; }
		public int Amount { get; set; }
	}
}
