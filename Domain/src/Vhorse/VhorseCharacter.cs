using System.Collections.Generic;
using Domain.Pelnevik;

namespace Domain.Vhorse
{
	/// <summary>
	/// The character the horse game creates; the ranch members come from PelnevikCharacter.
	/// </summary>
	public class VhorseCharacter : PelnevikCharacter
	{
		/// <summary>
		/// The id of the user this character belongs to.
		/// </summary>
		public string UserId { get; set; }

		/// <summary>
		/// Other players' studs whose service this character has bought, usable once as fathers.
		/// </summary>
		public List<Animal> StudAnimals { get; set; }

		public VhorseCharacter()
		{
			StudAnimals = new List<Animal>();
		}
	}
}
