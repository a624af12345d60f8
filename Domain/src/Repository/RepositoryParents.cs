using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// The field that LoadAll(parentId) matches for each stored class. A class not listed uses the
	/// entry of its nearest listed base class.
	/// </summary>
	public static class RepositoryParents
	{
		private static Dictionary<string, string> _fields = new Dictionary<string, string>()
		{
			{ "GuildMember", "GuildId" },
			{ "GuildTier", "GuildId" },
			{ "GuildApplication", "GuildId" },
			{ "PelnevikGuildAnimal", "GuildId" },
			{ "VhorseGuildAnimal", "GuildId" },
			// The owner side of the friendship.
			{ "Buddy", "UserId" },
			{ "Animal", "OwnerId" },
			{ "AnimalBids", "AnimalId" },
			{ "PelnevikCharacterAppearance", "ChId" },
			{ "VhorseCharacterAppearance", "ChId" },
			{ "PelnevikCharacterSkinTypes", "CharacterId" },
			{ "VhorseCharacterSkinTypes", "CharacterId" },
			{ "PelnevikCharacterEquipment", "CharacterId" },
			{ "VhorseCharacterEquipment", "CharacterId" },
		};

		/// <summary>
		/// Null when neither the class nor a base class is listed.
		/// </summary>
		public static string GetParentField(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				string field;
				if (_fields.TryGetValue(t.Name, out field))
				{
					return field;
				}
			}
			return null;
		}
	}
}
