/// <summary>
/// Различные названия для PlayerPrefs
/// </summary>
public class PrefsNames
{
	/// <summary>
	/// Every key is this prefix plus a setting name, which keeps these PlayerPrefs entries apart
	/// from other keys in the same store.
	/// </summary>
	private const string Prefix = "TowryReload__";
	public const string Settings_GameVolume			= Prefix + "Settings_GameVolume";
	public const string Settings_InterfaceVolume	= Prefix + "Settings_InterfaceVolume";
	public const string Settings_MusicVolume		= Prefix + "Settings_MusicVolume";
}
