// Stands in for NGUI's Localization: the chosen language (kept in PlayerPrefs under "Language") and the language files, which the project does not ship.
using UnityEngine;

public class Localization : MonoBehaviour
{
	private static Localization _instance;

	public TextAsset[] languages;

	/// <summary>
	/// The one Localization of the scene, made on first use.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("_Localization").AddComponent<Localization>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public string currentLanguage
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}
}
