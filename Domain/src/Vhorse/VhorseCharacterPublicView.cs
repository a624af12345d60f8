using System.Collections.Generic;

namespace Domain.Vhorse
{
	/// <summary>
	/// What other players see of a user's character: its appearance, skins and equipment.
	/// </summary>
	public class VhorseCharacterPublicView
	{
		/// <summary>
		/// The user's database id.
		/// </summary>
		public long DBID { get; set; }
		public string ChId { get; set; }
		public VhorseCharacterAppearance Data { get; set; }
		public IEnumerable<VhorseCharacterSkinTypes> SkinTypes { get; set; }
		public IEnumerable<VhorseCharacterEquipment> Equipment { get; set; }

		public VhorseCharacterPublicView()
		{
			SkinTypes = new List<VhorseCharacterSkinTypes>();
			Equipment = new List<VhorseCharacterEquipment>();
		}
	}
}
