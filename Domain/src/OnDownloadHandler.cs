/*
 * Callback taking game state, url, an object and optional extra data.
 */
namespace Domain
{
	public delegate void OnDownloadHandler(GameState gs, string url, object obj, object data = null);
}
