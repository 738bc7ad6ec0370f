/*
 * Declares the plugin's settings in three sections, General, Piece: ArmorStand and Piece:
 * ItemStand, each created through Define with a leading flag, section, key, default value and
 * description. Other classes read each entry's Value at the moment they act, so a changed value
 * takes effect on the next read.
 */
namespace ZenItemStands;

internal static class Configs
{
	const string SECTION_GENERAL = "General";

	#region General

	/// <summary>
	/// Startup resolves each name with ZNetScene.GetPrefab, skips names with no prefab, and logs an
	/// error for a prefab that has neither an ArmorStand nor an ItemStand.
	/// </summary>
	public static readonly ConfigEntry<StringList> StandPrefabNames = Define(true, SECTION_GENERAL, "Stand Prefabs",
		new StringList { "itemstand", "itemstandh", nameof(ArmorStand), "Placeable_HardRock" },
		"List of all the prefabs that are item stands or armor stands.\nThese prefabs must have an ItemStand or ArmorStand component attached to them.");

	public static readonly ConfigEntry<bool> EnableHotbarUseItem = Define(true, SECTION_GENERAL,
		"Enable Hotbar Use Item", false,
		"If enabled you can also use traditional 1-8 hotbar buttons to assign items to stands (Vanilla: true)");

	#endregion General

	#region ArmorStand

	const string SECTION_ARMORSTAND = "Piece: ArmorStand";

	/// <summary>
	/// Read on stand Awake, on alt-interact, in UpdateSupports and in hover text; when off, stands
	/// with an inventory are reset to pose 0 on Awake and the support patch does nothing.
	/// </summary>
	public static readonly ConfigEntry<bool> EnableArmorStandPoseChange = Define(true, SECTION_ARMORSTAND,
		"Enable Pose Changing", false,
		"Enable changing poses of armor stands.  NOTE: Stand must have chest and legs armor.");

	public static readonly ConfigEntry<bool> EnableArmorStandHoldToEquip = Define(true, SECTION_ARMORSTAND,
		"Enable Hold To Equip", false,
		"Should (Hold to equip) be available on Armor Stands hover text?");

	public static readonly ConfigEntry<bool> EnableArmorStandEquipButton = Define(true, SECTION_ARMORSTAND,
		"Enable Use/Equip Button", true,
		"Enable the use/equip button on armor stands to quickly swap equipped gear.");

	public static readonly ConfigEntry<bool> EnableArmorStandAmericanSpelling = Define(false, SECTION_ARMORSTAND,
		"American Spelling", true, "Change the spelling to 'Armor Stand' instead of 'Armour Stand'\r\n" +
								   "[Restart required for changes to take effect]");

	#endregion ArmorStand


	#region ItemStand

	const string SECTION_ITEMSTAND = "Piece: ItemStand";

	public static readonly ConfigEntry<bool> EnableItemStandEquipButton = Define(true, SECTION_ITEMSTAND,
		"Enable Use/Equip Button", true,
		"Enable the use/equip button on item stands to quickly swap equipped gear.");

	public static readonly ConfigEntry<bool> ShowItemOnStandName = Define(true, SECTION_ITEMSTAND, "Show Item Name", true,
		"Show the name of the item on the stand in the hover text (Vanilla: true)\r\n" +
		"[ZenHoverItem overrides this option]");
	#endregion ItemStand
}
