using System.Collections.Generic;
using Domain.Pelnevik;

namespace Domain.Vhorse
{
	/// <summary>
	/// A user's profile as other players see it: the user row, their animals and their character's
	/// public view.
	/// </summary>
	public class VhorseDataUserFull : PelnevikDataUserFull
	{
		public IList<Animal> Animals { get; set; }
		public VhorseCharacterPublicView PublicView { get; set; }
	}
}
