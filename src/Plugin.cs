/*
 * Plug-in entry point. Awake applies the American spelling of the armour stand name when the
 * config allows it, then applies the class's Harmony patches. The postfix on ZNetScene.Awake runs
 * Startup.InitPrefabs once the prefabs exist.
 */
namespace ZenItemStands;

[HarmonyPatch]
[BepInPlugin(PluginGuid, PluginName, PluginVersion)]
public class Plugin : ModPlugin<Plugin>
{
	public const string PluginGuid = "ZenItemStands";
	public const string PluginName = "Zen Item Stands";
	public const string PluginVersion = "1.0.0";

	private void Awake()
	{
		if (Configs.EnableArmorStandAmericanSpelling.Value)
			Localization.instance.AddWord("piece_armorstand", "Armor Stand");

		new Harmony(PluginGuid).PatchAll();
	}

	[HarmonyPostfix]
	[HarmonyPatch(typeof(ZNetScene), nameof(ZNetScene.Awake))]
	private static void ZNetScene_Awake() => Startup.InitPrefabs();
}
