// Stand-in for the game: stands, pets, items, inventories, the player and the network objects that the plug-in uses.
using System.Text.RegularExpressions;
using PluginLib;
using UnityEngine;
using ItemType = ItemDrop.ItemData.ItemType;

public interface Interactable { bool Interact(Humanoid user, bool hold, bool alt); }
public interface Hoverable { string GetHoverText(); }

public enum VisSlot { HandRight, HandLeft, Helmet, Chest, Legs, Shoulder }
public enum PlayerStatType { ArmorStandUses }
public class MessageHud { public enum MessageType { Center } }

public class Game
{
	public static Game instance;
	public readonly Dictionary<PlayerStatType, float> m_stats = [];
	public void IncrementPlayerStat(PlayerStatType stat) => m_stats[stat] = m_stats.GetValueOrDefault(stat) + 1;
}

public class EffectList
{
	public int m_created;
	public void Create(Vector3 position, Quaternion rotation) => m_created++;
}

public class Localization
{
	public static Localization instance { get; } = new();
	readonly Dictionary<string, string> m_words = new()
	{
		["piece_armorstand"] = "Armour Stand", ["piece_itemstand"] = "Item Stand", ["piece_use"] = "Use", ["KEY_Use"] = "E",
		["KEY_AltPlace"] = "Shift", ["hud_pet"] = "Pet", ["hud_changeorientation"] = "Change orientation",
		["msg_hold_equip_hover"] = "Hold to equip", ["piece_noaccess"] = "You have no access",
		["piece_armorstand_cantattach"] = "Can't attach this item", ["piece_itemstand_cantattach"] = "Can't attach this item",
	};
	public void AddWord(string key, string value) => m_words[key] = value;
	public string Localize(string text) => Regex.Replace(text, @"\$(\w+)", m => m_words.GetValueOrDefault(m.Groups[1].Value, m.Value));
}

public class ZDO
{
	/// <summary>
	/// Ints and floats share one table here, so GetInt and GetFloat on one key read the same value.
	/// The game's ZDO keeps each type in its own table.
	/// </summary>
	readonly Dictionary<int, double> m_values = [];
	public void Set(int key, int value) => m_values[key] = value;
	public void Set(int key, float value) => m_values[key] = value;
	public int GetInt(int key) => (int)m_values.GetValueOrDefault(key);
	public float GetFloat(int key) => (float)m_values.GetValueOrDefault(key);
}

public class ZNetView : MonoBehaviour
{
	public const long Everybody = 0;
	readonly ZDO m_zdo = new();
	readonly Dictionary<string, Action<long, object>> m_rpcs = [];
	public ZDO GetZDO() => m_zdo;
	/// <summary>
	/// IsOwner is always true and ClaimOwnership does nothing here, whereas in the game ownership
	/// belongs to one peer at a time.
	/// </summary>
	public bool IsOwner() => true;
	public void ClaimOwnership() { }
	public void Register<T>(string name, Action<long, T> action) => m_rpcs[name] = (sender, arg) => action(sender, (T)arg);
	/// <summary>
	/// InvokeRPC here ignores the target, runs the handler at once with sender 0 and passes only
	/// the first parameter. The game's ZNetView sends the call over the network instead.
	/// </summary>
	public void InvokeRPC(long target, string method, params object[] parameters) => m_rpcs[method](0, parameters[0]);
}

public class ItemDrop : MonoBehaviour
{
	public ItemData m_itemData;

	public class ItemData
	{
		public enum ItemType { None, Material, OneHandedWeapon, Shield, Helmet, Chest, Legs, Shoulder }
		public class SharedData { public string m_name; public ItemType m_itemType; }
		public SharedData m_shared;
		public GameObject m_dropPrefab;
		public int m_variant, m_quality = 1;
		public float m_durability = 100;
		public bool m_equipped;
		public string GetName() => m_shared.m_name;
		public bool IsItemType(ItemType type) => m_shared.m_itemType == type;
		public ItemData Clone() => (ItemData)MemberwiseClone();
	}

	static int Key(int index, string name) => $"{index}_{name}".GetHashCode();
	public static void SaveToZDO(ItemData item, ZDO zdo, int index) { zdo.Set(Key(index, "durability"), item.m_durability); zdo.Set(Key(index, "quality"), item.m_quality); }
	public static void LoadFromZDO(int index, ItemData item, ZDO zdo) { item.m_durability = zdo.GetFloat(Key(index, "durability")); item.m_quality = zdo.GetInt(Key(index, "quality")); }
}

public class Inventory(string name, int width, int height)
{
	readonly List<ItemDrop.ItemData> m_inventory = [];
	public string m_name = name;
	public Action m_onChanged;
	public string GetName() => m_name;
	public List<ItemDrop.ItemData> GetAllItems() => m_inventory;
	public List<ItemDrop.ItemData> GetEquippedItems() => m_inventory.FindAll(i => i.m_equipped);
	public int NrOfItems() => m_inventory.Count;
	public bool ContainsItem(ItemDrop.ItemData item) => m_inventory.Contains(item);
	public void RemoveAll() { m_inventory.Clear(); m_onChanged?.Invoke(); }
	public void RemoveItem(ItemDrop.ItemData item) { if (m_inventory.Remove(item)) m_onChanged?.Invoke(); }

	/// <summary>
	/// Only the item count is checked against width times height here; the game's Inventory also
	/// keeps grid positions and stacks.
	/// </summary>
	public bool AddItem(ItemDrop.ItemData item)
	{
		if (m_inventory.Count >= width * height) return false;
		m_inventory.Add(item);
		m_onChanged?.Invoke();
		return true;
	}

	public bool MoveItemToThis(Inventory fromInventory, ItemDrop.ItemData item)
	{
		if (!fromInventory.ContainsItem(item) || !AddItem(item)) return false;
		item.m_equipped = false;
		fromInventory.RemoveItem(item);
		return true;
	}
}

public class Container : MonoBehaviour
{
	public Inventory m_inventory;
	public Inventory GetInventory() => m_inventory;
}

public class InventoryGui
{
	public static InventoryGui instance;
	public Container m_currentContainer;
	public readonly GameObject m_stackAllButton = new("StackAll");
	public void Show(Container container) => m_currentContainer = container;
	public void Hide() => m_currentContainer = null;
	public bool IsContainerOpen() => m_currentContainer;
	/// <summary>
	/// OnStackAll is empty here; in the game it stacks the player's matching items into the open
	/// container.
	/// </summary>
	public void OnStackAll() { }
}

public class Humanoid : MonoBehaviour
{
	readonly Inventory m_inventory = new("Inventory", 8, 4);
	public ItemDrop.ItemData m_hiddenLeftItem, m_hiddenRightItem;
	public Inventory GetInventory() => m_inventory;
	public void UnequipItem(ItemDrop.ItemData item, bool triggerEquipEffects = true) => item.m_equipped = false;
	public void HideHandItems() { }

	public bool EquipItem(ItemDrop.ItemData item)
	{
		m_inventory.GetEquippedItems().FindAll(i => i.m_shared.m_itemType == item.m_shared.m_itemType).ForEach(i => i.m_equipped = false);
		return item.m_equipped = true;
	}
}

public class Player : Humanoid
{
	public static Player m_localPlayer;
	public void Message(MessageHud.MessageType type, string msg) => Console.WriteLine(Localization.instance.Localize(msg));
	public bool Interact(GameObject go, bool hold, bool alt) => go.GetComponentInParent<Interactable>()?.Interact(this, hold, alt) ?? false;
}

public class PrivateArea : MonoBehaviour
{
	public static readonly List<PrivateArea> s_allAreas = [];
	public void Awake() => s_allAreas.Add(this);
	/// <summary>
	/// CheckAccess here ignores the point, radius and flash and denies access once any ward exists.
	/// The game checks whether the point lies inside a ward the player is not permitted on.
	/// </summary>
	public static bool CheckAccess(Vector3 point, float radius = 0, bool flash = true, bool wardCheck = false) => s_allAreas.Count == 0;
}

public class Switch : MonoBehaviour, Interactable, Hoverable
{
	public string m_name;
	public string GetHoverText() => Localization.instance.Localize(m_name);
	/// <summary>
	/// Interact always gives false here, whereas the game's Switch runs its use callback.
	/// </summary>
	public bool Interact(Humanoid character, bool hold, bool alt) => false;
}

public class Tameable : MonoBehaviour
{
	public string m_name;
	public string GetHoverName() => m_name;
	public string GetHoverText() => Localization.instance.Localize($"{m_name}\n{UI.PromptInteract} $hud_pet");
	public bool Interact(Humanoid user, bool hold, bool alternate) { Console.WriteLine(alternate ? $"{m_name} is retrieved" : $"You pet {m_name}"); return true; }
}

public class Pet : MonoBehaviour, Interactable, Hoverable
{
	public Tameable m_tameable;
	public ItemStand m_itemStand;
	public string GetHoverText() => m_tameable.GetHoverText();
	public bool Interact(Humanoid user, bool hold, bool alt) => m_tameable.Interact(user, hold, alt);
}

public class ItemStand : MonoBehaviour, Interactable, Hoverable
{
	public static readonly int s_itemKeyHash = "item".GetHashCode(), s_variantKeyHash = "variant".GetHashCode();
	public string m_name;
	public List<ItemType> m_supportedTypes = [];
	public List<Quaternion> m_orientationSettings = [];
	public int m_orientation;
	ZDO Zdo => GetComponent<ZNetView>().GetZDO();
	public bool CanAttach(ItemDrop.ItemData item) => m_supportedTypes.Contains(item.m_shared.m_itemType);
	public int GetAttachedItem() => Zdo.GetInt(s_itemKeyHash);
	public bool HaveAttachment() => GetAttachedItem() != 0;
	public void UpdateVisual() { }
	public string GetHoverText() => Localization.instance.Localize(m_name);

	public bool UseItem(Humanoid user, ItemDrop.ItemData item)
	{
		if (HaveAttachment() || !CanAttach(item)) return false;
		user.GetInventory().RemoveItem(item);
		Zdo.Set(s_itemKeyHash, item.m_dropPrefab.name.GetHashCode());
		Zdo.Set(s_variantKeyHash, item.m_variant);
		ItemDrop.SaveToZDO(item, Zdo, 0);
		return true;
	}

	public bool Interact(Humanoid user, bool hold, bool alt)
	{
		if (!alt || m_orientationSettings.Count < 2) return false;
		m_orientation = (m_orientation + 1) % m_orientationSettings.Count;
		return true;
	}
}

public class ArmorStand : MonoBehaviour
{
	[Serializable] public class ArmorStandSlot { public VisSlot m_slot; public List<ItemType> m_supportedTypes; public string m_currentItemName = ""; }
	[Serializable] public class ArmorStandSupport { public List<GameObject> m_supports; }
	public static readonly int[] s_itemKeyHashes = Keys("item"), s_variantKeyHashes = Keys("variant");
	static readonly int s_poseKey = "pose".GetHashCode();
	public string m_name;
	public List<ArmorStandSlot> m_slots;
	public List<ArmorStandSupport> m_supports;
	public int m_poseCount = 5, m_pose;
	public EffectList m_effects = new();
	public ZNetView m_nview;
	static int[] Keys(string key) => [.. Enumerable.Range(0, 16).Select(i => $"{i}_{key}".GetHashCode())];

	public void Awake()
	{
		m_nview = GetComponent<ZNetView>();
		m_nview.Register<int>("RPC_SetPose", (_, index) => SetPose(index, true));
		m_nview.Register<string>("RPC_DropItemByName", RPC_DropItemByName);
		m_pose = m_nview.GetZDO().GetInt(s_poseKey);
		UpdateVisual();
	}

	public int GetAttachedItem(int index) => m_nview.GetZDO().GetInt(s_itemKeyHashes[index]);
	public bool HaveAttachment(int index) => GetAttachedItem(index) != 0;
	public bool CanAttach(ArmorStandSlot slot, ItemDrop.ItemData item) => slot.m_supportedTypes.Contains(item.m_shared.m_itemType);
	public void SetVisualItem(int index, int hash) => m_slots[index].m_currentItemName = hash == 0 ? "" : ObjectDB.instance.GetItemPrefab(hash).GetComponent<ItemDrop>().m_itemData.GetName();
	public void UpdateSupports() => m_supports.ForEach(s => s.m_supports.ForEach(go => go.SetActive(true)));

	public void UpdateVisual()
	{
		for (var i = 0; i < m_slots.Count; i++) SetVisualItem(i, GetAttachedItem(i));
		UpdateSupports();
	}

	public void SetPose(int index, bool effect)
	{
		m_nview.GetZDO().Set(s_poseKey, m_pose = index);
		if (effect) m_effects.Create(transform.position, transform.rotation);
	}

	public bool UseItem(Humanoid user, ItemDrop.ItemData item)
	{
		var index = Enumerable.Range(0, m_slots.Count).FirstOrDefault(i => !HaveAttachment(i) && CanAttach(m_slots[i], item), -1);
		if (index < 0) return false;
		user.GetInventory().RemoveItem(item);
		m_nview.GetZDO().Set(s_itemKeyHashes[index], item.m_dropPrefab.name.GetHashCode());
		m_nview.GetZDO().Set(s_variantKeyHashes[index], item.m_variant);
		ItemDrop.SaveToZDO(item, m_nview.GetZDO(), index);
		UpdateVisual();
		return true;
	}

	public void RPC_DropItemByName(long sender, string name)
	{
		var index = m_slots.FindIndex(s => s.m_currentItemName == name);
		if (index < 0) return;
		m_nview.GetZDO().Set(s_itemKeyHashes[index], 0);
		UpdateVisual();
	}
}
