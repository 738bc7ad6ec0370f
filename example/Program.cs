// The loader's and the player's part: loads the plug-in, starts the world and plays one command a line.
using PluginLib;
using UnityEngine;
using ZenItemStands;

// Load must come before Run, because the plug-in's patch on ZNetScene.Awake has to be in place
// when Run starts the world. Only "--debug" turns on Log.Debug output.
Log.IsEnabled = args.Contains("--debug");
Session.Load();
Session.Run(Console.In);

public static class Session
{
	/// <summary>
	/// A second Load, as each test's constructor makes, reuses this plug-in instead of adding and
	/// patching again.
	/// </summary>
	static Plugin? s_plugin;

	public static void Load() => s_plugin ??= new GameObject("BepInEx_Manager").AddComponent<Plugin>();

	public static void Run(TextReader input)
	{
		// Each Run rebuilds the player, the inventories and the stands, so items do not carry over
		// from an earlier Run.
		World.Start();
		// Reading stops when ReadLine gives null. Blank lines split to no words and are skipped;
		// every other line prints one result, with missing words read as empty.
		while (input.ReadLine()?.Split(' ', StringSplitOptions.RemoveEmptyEntries) is { } words)
			if (words.Length > 0) Console.WriteLine(Do(words[0], words.ElementAtOrDefault(1) ?? "", words.ElementAtOrDefault(2) ?? ""));
	}

	/// <summary>
	/// For put and take the second word names an item, and for hotbar and drop the third word does.
	/// For example, "hotbar itemstand ShieldWood" looks up the ShieldWood prefab and the player's
	/// own ShieldWood item.
	/// </summary>
	static string Do(string verb, string name, string itemName)
	{
		var gui = InventoryGui.instance;
		var player = Player.m_localPlayer;
		var open = gui.m_currentContainer;
		var stand = World.Stands.Contains(name) ? ZNetScene.instance.GetPrefab(name) : null;
		var item = ObjectDB.instance.m_items.Find(p => p.name == (verb is "put" or "take" ? name : itemName));
		// take moves from the open container to the player; every other verb draws from the
		// player.
		var from = verb == "take" ? open?.GetInventory() : player.GetInventory();
		var fromItem = from?.GetAllItems().Find(i => i.m_dropPrefab == item);
		// The first matching branch wins: the returning branches give an error text, and the
		// others fall through to Show. "ward" activates guard_stone so that its PrivateArea
		// registers in s_allAreas.
		if (verb == "ward") ZNetScene.instance.GetPrefab("guard_stone").SetActive(true);
		else if (verb == "close") gui.Hide();
		else if (verb == "equip" && open && gui.m_stackAllButton.activeSelf) gui.OnStackAll();
		else if (verb == "equip" || verb is "put" or "take" && !open) return "No inventory is open or no equip button";
		else if (verb is "put" or "take" && fromItem is null) return $"No item '{name}'";
		else if (verb is "put" or "take") (verb == "put" ? open!.GetInventory() : player.GetInventory()).MoveItemToThis(from!, fromItem!);
		else if (!stand && (name != "" || verb != "show")) return $"No stand '{name}' or command '{verb}'";
		else if (verb == "look") return stand!.GetComponentInChildren<Hoverable>().GetHoverText();
		else if (verb is "use" or "alt" or "hold") Console.WriteLine($"Used: {player.Interact(((Component)stand!.GetComponentInChildren<Interactable>()).gameObject, verb == "hold", verb == "alt")}");
		else if (verb is "hotbar" or "drop" && (verb == "drop" ? item : fromItem?.m_dropPrefab) is null) return $"No item '{itemName}'";
		else if (verb == "drop") stand!.GetComponent<ZNetView>().InvokeRPC(ZNetView.Everybody, "RPC_DropItemByName", item!.GetComponent<ItemDrop>().m_itemData.GetName());
		else if (verb == "hotbar")
			Console.WriteLine($"Used: {stand!.GetComponent<ArmorStand>()?.UseItem(player, fromItem) ?? stand.GetComponent<ItemStand>().UseItem(player, fromItem)}");
		return Show(stand ?? gui.m_currentContainer?.gameObject);
	}

	static string Items(Inventory inventory) => string.Join(", ", inventory.GetAllItems().Select(i => i.m_dropPrefab.name + (i.m_equipped ? "*" : "")));

	static string Show(GameObject? stand)
	{
		var gui = InventoryGui.instance;
		var text = $"Player: {Items(Player.m_localPlayer.GetInventory())}";
		if (gui.m_currentContainer is { } open)
			text += $"\nOpen: {Lib.Localize(open.GetInventory().GetName())}: {Items(open.GetInventory())}{(gui.m_stackAllButton.activeSelf ? " [Equip]" : "")}";
		// An empty slot's hash of 0 finds no prefab, and OfType<string> drops the resulting null.
		// Output looks like "ArmorStand: ChestIron; pose 0; supports True; model True; effects 3;
		// uses 2".
		if (stand?.GetComponent<ArmorStand>() is { } a)
			text += $"\n{stand.name}: {string.Join(", ", a.m_slots.Select((_, i) => ObjectDB.instance.GetItemPrefab(a.GetAttachedItem(i))?.name).OfType<string>())}; pose {a.m_pose}; "
				+ $"supports {a.m_supports[0].m_supports[0].activeSelf}; model {a.transform.Find("New/Lod1/ArmorStand").gameObject.activeSelf}; effects {a.m_effects.m_created}; "
				+ $"uses {Game.instance.m_stats.GetValueOrDefault(PlayerStatType.ArmorStandUses)}";
		else if (stand?.GetComponent<ItemStand>() is { } s)
			text += $"\n{stand.name}: {ObjectDB.instance.GetItemPrefab(s.GetAttachedItem())?.name}; orientation {s.m_orientation}";
		return text;
	}
}
