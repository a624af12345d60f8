/// <summary>
/// Base of the script on the scene's "__Init" object. The loaders set the game prefix and the
/// environment before the main scene loads; the init script reads them to set up the game.
/// </summary>
public class BaseInit : BaseBehaviour
{
	public static string GamePrefix;
	public static string Env = "Dev";
}
