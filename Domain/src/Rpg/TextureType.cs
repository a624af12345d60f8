using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A terrain texture: its procedural parameters and the colours that may be perturbed
	/// (space-separated parameter names).
	/// </summary>
	public class TextureType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string NonGrayColors { get; set; }
		public string ScaledColors { get; set; }
		public List<TextureParam> FloatParams { get; set; }
	}
}
