// The loader's and the player's part: loads the plug-in, starts the world and plays one command a line.
using PluginLib;
using UnityEngine;
using ZenItemStands;

Log.IsEnabled = args.Contains("--debug");
Session.Load();
Session.Run(Console.In);

public static class Session
{
	static Plugin? s_plugin;

	public static void Load() => s_plugin ??= new GameObject("BepInEx_Manager").AddComponent<Plugin>();

	public static void Run(TextReader input)
	{
		World.Start();
		while (input.ReadLine() is { } line)
			if (line.Split(' ', StringSplitOptions.RemoveEmptyEntries) is [var verb, .. var args])
				Console.WriteLine(Do(verb, args.FirstOrDefault() ?? "", args.ElementAtOrDefault(1) ?? ""));
	}

	static string Do(string verb, string name, string itemName)
	{
		var gui = InventoryGui.instance;
		var player = Player.m_localPlayer;
		var open = gui.m_currentContainer ? gui.m_currentContainer.GetInventory() : null;
		var stand = World.Stands.Contains(name) ? ZNetScene.instance.GetPrefab(name) : null;
		if (verb is "put" or "take")
		{
			var (from, to) = verb == "put" ? (player.GetInventory(), open) : (open, player.GetInventory());
			var item = from?.GetAllItems().Find(i => i.m_dropPrefab.name == name);
			if (open is null || item is null) return open is null ? "No inventory is open" : $"No item '{name}' to {verb}";
			to!.MoveItemToThis(from!, item);
			return Show(gui.m_currentContainer.gameObject);
		}
		if (verb == "ward") ZNetScene.instance.GetPrefab("guard_stone").SetActive(true);
		else if (verb == "close") gui.Hide();
		else if (verb == "equip" && open is not null && gui.m_stackAllButton.activeSelf) gui.OnStackAll();
		else if (verb == "equip") return "No equip button is shown";
		else if (verb == "show" && (stand || name == "")) return Show(stand);
		else if (!stand) return verb is "look" or "use" or "alt" or "hold" or "hotbar" or "drop" or "show" ? $"No stand named '{name}'" : $"Unknown command '{verb}'";
		else if (verb == "look") return Lib.Localize(stand!.GetComponentInChildren<Hoverable>().GetHoverText());
		else if (verb is "use" or "alt" or "hold") player.Interact(stand!.GetComponentInChildren<Interactable>() is Component c ? c.gameObject : stand, verb == "hold", verb == "alt");
		else if (ObjectDB.instance.m_items.Find(p => p.name == itemName) is not { } prefab) return $"No item '{itemName}'";
		else if (verb == "drop") stand!.GetComponent<ZNetView>().InvokeRPC(ZNetView.Everybody, "RPC_DropItemByName", prefab.GetComponent<ItemDrop>().m_itemData.GetName());
		else if (player.GetInventory().GetAllItems().Find(i => i.m_dropPrefab == prefab) is not { } item) return $"No item '{itemName}' to use";
		else Console.WriteLine($"Used: {stand!.GetComponent<ArmorStand>()?.UseItem(player, item) ?? stand.GetComponent<ItemStand>().UseItem(player, item)}");
		return Show(stand);
	}

	static string Items(Inventory inventory) => string.Join(", ", inventory.GetAllItems().Select(i => i.m_dropPrefab.name + (i.m_equipped ? "*" : "")));

	static string Show(GameObject? stand)
	{
		var gui = InventoryGui.instance;
		var text = $"Player: {Items(Player.m_localPlayer.GetInventory())}";
		if (gui.m_currentContainer is { } open)
			text += $"\nOpen: {Lib.Localize(open.GetInventory().GetName())}: {Items(open.GetInventory())}{(gui.m_stackAllButton.activeSelf ? " [Equip]" : "")}";
		if (stand?.GetComponent<ArmorStand>() is { } a)
			text += $"\n{stand.name}: {string.Join(", ", a.m_slots.Select((_, i) => ObjectDB.instance.GetItemPrefab(a.GetAttachedItem(i))?.name).OfType<string>())}; pose {a.m_pose}; "
				+ $"supports {a.m_supports[0].m_supports[0].activeSelf}; model {a.transform.Find("New/Lod1/ArmorStand").gameObject.activeSelf}; effects {a.m_effects.m_created}; "
				+ $"uses {Game.instance.m_stats.GetValueOrDefault(PlayerStatType.ArmorStandUses)}";
		else if (stand?.GetComponent<ItemStand>() is { } s)
			text += $"\n{stand.name}: {ObjectDB.instance.GetItemPrefab(s.GetAttachedItem())?.name}; orientation {s.m_orientation}";
		return text;
	}
}
