/*
 * Contract for string settings, integer lookups and per-category asset paths, implemented by
 * GameSettings.
 */
namespace Domain
{
	public interface IGameSettings
	{
		void Add(string key, string val);
		string Find(string key);
		int FindInt(string key);
		void AddAssetPath(string category, string path);
		string GetAssetPath(string category);
	}
}
