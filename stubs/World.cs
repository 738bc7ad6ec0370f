// Stand-in for the game's world: the item and piece prefabs, their registries and a world start with the local player.
using UnityEngine;
using static ItemDrop.ItemData.ItemType;
using ItemType = ItemDrop.ItemData.ItemType;

/// <summary>
/// A plain class here whose Awake is called by hand, unlike the game's ObjectDB, which is a
/// MonoBehaviour that Unity wakes.
/// </summary>
public class ObjectDB
{
	public static ObjectDB instance;
	public readonly List<GameObject> m_items = [];
	/// <summary>
	/// Searches the list for a prefab whose name gives a matching GetHashCode, where the game's
	/// ObjectDB looks the hash up in a dictionary keyed by the stable hash of each name.
	/// </summary>
	public GameObject GetItemPrefab(int hash) => m_items.Find(i => i.name.GetHashCode() == hash);

	public void Awake()
	{
		instance = this;
		m_items.AddRange([Item("ChestBronze", "Bronze Chest", Chest), Item("ChestIron", "Iron Chest", Chest), Item("LegsBronze", "Bronze Legs", Legs),
			Item("HelmetBronze", "Bronze Helmet", Helmet), Item("CapeDeer", "Deer Cape", Shoulder), Item("SwordBronze", "Bronze Sword", OneHandedWeapon),
			Item("ShieldWood", "Wood Shield", Shield), Item("Wood", "Wood", Material)]);
	}

	static GameObject Item(string name, string displayName, ItemType type)
	{
		var go = new GameObject(name);
		go.AddComponent<ItemDrop>().m_itemData = new() { m_dropPrefab = go, m_shared = new() { m_name = displayName, m_itemType = type } };
		if (type != Material) World.Child(go, "attach");
		return go;
	}
}

/// <summary>
/// This is also a plain class with a hand-called Awake, unlike the game's ZNetScene MonoBehaviour.
/// </summary>
public class ZNetScene
{
	public static ZNetScene instance;
	public readonly List<GameObject> m_prefabs = [];
	public GameObject GetPrefab(string name) => m_prefabs.Find(p => p.name == name);

	public void Awake()
	{
		instance = this;
		var armorStand = Piece("ArmorStand").AddComponent<ArmorStand>();
		var go = armorStand.gameObject;
		armorStand.m_name = "$piece_armorstand";
		armorStand.m_slots = [Slot(VisSlot.HandRight, OneHandedWeapon), Slot(VisSlot.HandLeft, Shield), Slot(VisSlot.Helmet, Helmet),
			Slot(VisSlot.Chest, Chest), Slot(VisSlot.Legs, Legs), Slot(VisSlot.Shoulder, Shoulder), Slot(VisSlot.Chest, Chest)];
		armorStand.m_supports = [new() { m_supports = [World.Child(go, "Support"), World.Child(go, "Support2")] }];
		World.Child(World.Child(World.Child(go, "New"), "Lod1"), "ArmorStand");
		World.Child(go, "Switch").AddComponent<Switch>();
		var rock = Piece("Placeable_HardRock");
		var pet = rock.AddComponent<Pet>();
		(pet.m_tameable = rock.AddComponent<Tameable>()).m_name = "Pet Rock";
		pet.m_itemStand = AddItemStand(rock, 1, Helmet);
		AddItemStand(Piece("itemstand"), 1, OneHandedWeapon, Shield);
		AddItemStand(Piece("itemstandh"), 2, OneHandedWeapon, Shield);
		Piece("guard_stone").AddComponent<PrivateArea>();
	}

	static ArmorStand.ArmorStandSlot Slot(VisSlot slot, ItemType type) => new() { m_slot = slot, m_supportedTypes = [type] };

	static ItemStand AddItemStand(GameObject go, int orientations, params ItemType[] types)
	{
		var stand = go.AddComponent<ItemStand>();
		stand.m_name = "$piece_itemstand";
		stand.m_supportedTypes = [.. types];
		stand.m_orientationSettings = [.. new Quaternion[orientations]];
		return stand;
	}

	GameObject Piece(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<ZNetView>();
		m_prefabs.Add(go);
		return go;
	}
}

public static class World
{
	public static readonly string[] Stands = ["ArmorStand", "itemstand", "itemstandh", "Placeable_HardRock"];

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	public static void Start()
	{
		Game.instance = new();
		InventoryGui.instance = new();
		PrivateArea.s_allAreas.Clear();
		new ObjectDB().Awake();
		new ZNetScene().Awake();
		var player = Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
		foreach (var prefab in ObjectDB.instance.m_items) player.GetInventory().AddItem(prefab.GetComponent<ItemDrop>().m_itemData.Clone());
		foreach (var type in new[] { Chest, Legs, Helmet, OneHandedWeapon }) player.EquipItem(player.GetInventory().GetAllItems().Find(i => i.IsItemType(type)));
		foreach (var name in Stands) ZNetScene.instance.GetPrefab(name).SetActive(true);
	}
}
