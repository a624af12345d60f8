// Stands in for UnityEngine.SceneManagement.SceneManager: loading a scene by name, as Application.LoadLevel.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Application.LoadLevel(sceneName);
		}
	}
}
