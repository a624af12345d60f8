using System.Collections.Generic;
using System.Linq;
using Domain.Vhorse;
using Newtonsoft.Json;

namespace Domain.Pelnevik
{
	/// <summary>
	/// The full guild this version's data service builds. Its animals are kept in the list of
	/// VhorseFullGuild, so both versions read the same members.
	/// </summary>
	public class PelnevikFullGuild : VhorseFullGuild
	{
		[JsonIgnore]
		public new IList<PelnevikGuildAnimal> Animals
		{
			get { return base.Animals == null ? null : base.Animals.OfType<PelnevikGuildAnimal>().ToList(); }
			set { base.Animals = value == null ? null : new List<VhorseGuildAnimal>(value); }
		}
	}
}
