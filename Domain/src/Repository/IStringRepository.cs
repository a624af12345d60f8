namespace Domain
{
	/// <summary>
	/// Text and byte values kept under string ids.
	/// </summary>
	public interface IStringRepository
	{
		string Load(string id);
		byte[] LoadBytes(string id);
		void Save(string id, string val);
		void SaveBytes(string id, byte[] val);
		void Delete(string id);
	}
}
