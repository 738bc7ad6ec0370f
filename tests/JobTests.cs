/*
 * These xUnit tests drive the plug-in through Session.Run with scripted command lines and check
 * fragments of the printed state. The constructor loads the plug-in (Load only acts once) and
 * resets the shared Configs flags, which tests then change to compare behaviour. Each Run starts a
 * fresh world, so only Configs and Harmony patches carry over between Runs.
 */
using HarmonyLib;
using PluginLib;

public class JobTests
{
	public JobTests()
	{
		Session.Load();
		Configs.EnableHotbarUseItem.Value = Configs.EnableArmorStandPoseChange.Value = Configs.EnableArmorStandHoldToEquip.Value = false;
		Configs.EnableArmorStandEquipButton.Value = Configs.EnableItemStandEquipButton.Value = Configs.ShowItemOnStandName.Value = true;
	}

	static string Run(params string[] commands)
	{
		var output = new StringWriter();
		// Console output is redirected and never restored, so writes after a Run go to the last
		// writer.
		Console.SetOut(output);
		Session.Run(new StringReader(string.Join('\n', commands)));
		return output.ToString();
	}

	static void Has(string output, params string[] parts) => Assert.All(parts, part => Assert.Contains(part, output));

	[Fact]
	public void Load()
	{
		Assert.Equal(4, Configs.StandPrefabNames.Value.Count);
		// This checks that the plug-in's Harmony id appears among the owners of the
		// ZNetScene.Awake patch.
		Assert.Contains(Plugin.PluginGuid, Harmony.GetPatchInfo(typeof(ZNetScene).GetMethod("Awake"))!.Owners);
	}

	[Fact]
	public void SlotFixAndStandSetup()
	{
		Log.IsEnabled = true;
		// An empty Run still starts the world, which runs InitPrefabs through the patch. The stub
		// armour stand's second Chest slot is reported as a duplicate.
		Has(Run(), "removing 1 duplicates", "- supported type: Shoulder");
		Log.IsEnabled = false;
		Assert.All(World.Stands, name => Assert.NotNull(ZNetScene.instance.GetPrefab(name).GetComponent<StandInventory>()));
		var names = Configs.StandPrefabNames.Value;
		// A missing prefab and one with no stand both give no result. The list is restored
		// afterwards because Configs is shared across tests.
		Configs.StandPrefabNames.Value = ["nothing", "guard_stone"];
		Assert.Empty(Startup.InitPrefabs());
		Configs.StandPrefabNames.Value = names;
	}

	[Fact]
	public void ArmourStandOpenPutTakeAndWard()
	{
		// Wood is refused, and putting ChestIron on the stand holding ChestBronze swaps them.
		// After "ward", using the stand no longer opens it, so the last state has no "Open:" line.
		var output = Run("use ArmorStand", "put Wood", "put ChestBronze", "put ChestIron", "close", "use ArmorStand", "take ChestIron", "close", "ward", "use ArmorStand");
		Has(output, "Can't attach", "Open: Armor Stand: ChestIron [Equip]\nArmorStand: ChestIron; pose 0; supports True; model True; effects 3; uses 2");
		Assert.EndsWith("Wood, ChestBronze, ChestIron\nArmorStand: ; pose 0; supports True; model True; effects 4; uses 3\n", output);
	}

	[Fact]
	public void EquipButtonAndHoldToEquip()
	{
		// equip swaps the stand's ChestBronze for the player's equipped legs, helmet and sword.
		Has(Run("use ArmorStand", "put ChestBronze", "equip", "close", "hold ArmorStand"), "ChestBronze*\nOpen: Armor Stand: LegsBronze, HelmetBronze, SwordBronze [Equip]", "Open: Armor Stand: LegsBronze");
		Configs.EnableArmorStandEquipButton.Value = false;
		Configs.EnableArmorStandHoldToEquip.Value = true;
		var output = Run("use ArmorStand", "equip", "close", "look ArmorStand", "hold ArmorStand");
		Has(output, "No inventory is open or no equip button", "Use (Hold to equip)");
		Assert.EndsWith("Wood\nArmorStand: SwordBronze, HelmetBronze, ChestBronze, LegsBronze; pose 0; supports True; model True; effects 4; uses 1\n", output);
	}

	[Fact]
	public void PosesAndHover()
	{
		Has(Run("alt ArmorStand"), "Open: Armor Stand:");
		Configs.EnableArmorStandPoseChange.Value = true;
		var output = Run("use ArmorStand", "put ChestBronze", "look ArmorStand", "put LegsBronze", "look ArmorStand", "alt ArmorStand", "alt ArmorStand", "alt ArmorStand", "alt ArmorStand", "alt ArmorStand", "take ChestBronze");
		// A Split length of 2 means "Change orientation" appears exactly once across the two
		// looks.
		Assert.Equal(2, output.Split("Change orientation").Length);
		// The five alts step the pose through 1, 2, 3, 4 and back to 0.
		Has(output, "pose 1; supports False; model True; effects 2;", "pose 4; supports False; model False; effects 2;", "pose 0; supports True; model True; effects 2;");
		Assert.EndsWith("ArmorStand: LegsBronze; pose 0; supports True; model True; effects 3; uses 1\n", output);
	}

	[Fact]
	public void HotbarAndDrop()
	{
		// A Split length of 3 means two matches, so both hotbar uses are refused while the option
		// is off and both succeed once it is on.
		Assert.Equal(3, Run("hotbar ArmorStand SwordBronze", "hotbar itemstand ShieldWood").Split("Used: False").Length);
		Configs.EnableHotbarUseItem.Value = true;
		Assert.Equal(3, Run("hotbar ArmorStand SwordBronze", "hotbar itemstand ShieldWood").Split("Used: True").Length);
		Assert.EndsWith("Wood\nArmorStand: ; pose 0; supports True; model True; effects 1; uses 1\n", Run("use ArmorStand", "put ChestBronze", "drop ArmorStand ChestBronze"));
	}

	[Fact]
	public void ItemStands()
	{
		var output = Run("use itemstand", "put ChestBronze", "put ShieldWood", "equip", "look itemstand", "put ShieldWood", "alt itemstandh", "look itemstandh");
		// itemstandh has two orientations, so alt moves it to orientation 1.
		Has(output, "Can't attach", "ShieldWood*\nOpen: Item Stand: SwordBronze [Equip]", "Use\nBronze Sword\n", "SwordBronze\nOpen: Item Stand: ShieldWood", "itemstandh: ; orientation 1");
		Assert.EndsWith("Use\n[<color=yellow><b>Shift + E</b></color>] Change orientation\n", output);
		Configs.ShowItemOnStandName.Value = false;
		Assert.DoesNotContain("Bronze Sword", Run("use itemstand", "put SwordBronze", "look itemstand"));
	}

	[Fact]
	public void PetRockAndSpelling()
	{
		var output = Run("look ArmorStand", "look Placeable_HardRock", "use Placeable_HardRock", "alt Placeable_HardRock", "hold Placeable_HardRock", "ward", "look Placeable_HardRock");
		Has(output, "Armor Stand\n[", "Pet (Hold to equip)\nYou pet Pet Rock\nUsed: True", "Pet Rock is retrieved\nUsed: True", "Open: Pet Rock:  [Equip]");
		Assert.DoesNotContain("Used: False", output);
		Assert.EndsWith("Pet Rock\n[<color=yellow><b>E</b></color>] Pet\n", output);
	}

	[Fact]
	public void ConflictTurnsOffEquipButtonAndHoldToEquip()
	{
		var other = new Harmony("other");
		// The empty prefix comes from another Harmony owner. With that conflict, hold only opens
		// the stand, without "[Equip]". Only "other" is unpatched afterwards.
		other.Patch(AccessTools.Method(typeof(Switch), nameof(Switch.Interact)), new HarmonyMethod(typeof(JobTests), nameof(Noop)));
		Configs.EnableArmorStandHoldToEquip.Value = true;
		var output = Run("hold ArmorStand");
		other.UnpatchAll("other");
		Has(output, "Open: Armor Stand: \n");
	}

	/// <summary>
	/// A void prefix never skips the patched method.
	/// </summary>
	static void Noop() { }
}
