using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// The characters of a user, with the id of the one being played.
	/// </summary>
	public class CharacterList
	{
		public string CurrId { get; set; }
		public List<CharacterStub> Stubs { get; set; }

		public CharacterList()
		{
			Stubs = new List<CharacterStub>();
		}

		public int GetCount()
		{
			if (Stubs == null)
			{
				return 0;
			}
			return Stubs.Count;
		}

		public CharacterStub GetStub(string id)
		{
			if (Stubs == null || string.IsNullOrEmpty(id))
			{
				return null;
			}
			foreach (CharacterStub stub in Stubs)
			{
				if (stub != null && stub.Id == id)
				{
					return stub;
				}
			}
			return null;
		}
	}
}
