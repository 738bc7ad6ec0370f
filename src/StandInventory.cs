namespace ZenItemStands;

/// <summary>
/// The inventory of a stand. While this stand is the open one, every change of the inventory goes
/// to the stand through UpdateVisualFromContainer.
/// </summary>
internal abstract class StandInventory : MonoBehaviour
{
	private Container _container = null!;
	private bool _equipping;

	public Inventory Inventory { get; private set; } = null!;
	public ZNetView Nview { get; private set; } = null!;

	protected void SetupInventory(string name, int slots) => Inventory = new Inventory(name, slots, 1);

	protected virtual void Awake()
	{
		Nview = GetComponent<ZNetView>();
		_container = gameObject.AddComponent<Container>();
		_container.m_inventory = Inventory;
		Inventory.m_onChanged += () =>
		{
			if (_equipping || this.IsThisStandOpen())
				UpdateVisualFromContainer();
		};
	}

	/// <summary>
	/// Does nothing when this stand is already open or the player has no ward access.
	/// </summary>
	public void Open()
	{
		if (this.IsThisStandOpen() || !this.CanAccessWard(true)) return;

		Inventory.RemoveAll();
		LoadInventory();
		InventoryGui.instance.Show(_container);
		InventoryGui.instance.m_stackAllButton.SetActive(IsStackAllButtonVisible());
	}

	public void SetLabel(string label) => Inventory.m_name = label;

	public bool CanUseHotbarItem() => Configs.EnableHotbarUseItem.Value;

	public virtual string GetHoverText()
	{
		if (!this.CanAccessWard())
			return Localize($"{Inventory.GetName()}\n$piece_noaccess");

		var hold = CanHoldToEquip() ? " ($msg_hold_equip_hover)" : "";
		return Localize($"{Inventory.GetName()}\n{UI.PromptInteract} $piece_use{hold}");
	}

	/// <summary>
	/// Null for an empty slot (hash 0) or an unknown item, else a copy of the item prefab's data
	/// restored from the ZDO.
	/// </summary>
	protected ItemDrop.ItemData? GetItemDataFromZDO(int hash, int index)
	{
		if (hash == 0 || ObjectDB.instance.GetItemPrefab(hash) is not { } prefab) return null;

		var item = prefab.GetComponent<ItemDrop>().m_itemData.Clone();
		ItemDrop.LoadFromZDO(index, item, Nview.GetZDO());
		return item;
	}

	protected void EquipItemSwap(Player player, ItemDrop.ItemData item)
	{
		player.GetInventory().MoveItemToThis(Inventory, item);
		player.EquipItem(item);
	}

	public abstract void ShowErrorMessage();
	public abstract void SwapEquip();
	protected abstract bool IsSameType(ItemDrop.ItemData standItem, ItemDrop.ItemData compareItem);
	protected abstract bool IsStandInventoryDiff();
	protected abstract bool CanAttach(ItemDrop.ItemData item, bool ignoreExisting);
	protected abstract bool CanSwap(ItemDrop.ItemData externItem, out ItemDrop.ItemData? swapItem);
	protected abstract void UpdateVisualFromContainer();
	protected abstract void LoadInventory();
	protected abstract bool IsStackAllButtonVisible();
	protected abstract bool CanHoldToEquip();

	[HarmonyPatch]
	private static class StandInventoryPatch
	{
		/// <summary>
		/// An item moved into the open stand goes in when it can attach; else the stand's item of
		/// that type first moves out to make room; else the move is refused.
		/// </summary>
		[HarmonyPrefix]
		[HarmonyPatch(typeof(Inventory), nameof(Inventory.MoveItemToThis))]
		private static bool Inventory_MoveItemToThis(Inventory __instance, Inventory fromInventory, ItemDrop.ItemData item)
		{
			var container = InventoryGui.instance.m_currentContainer;
			if (!container || !container.TryGetComponent(out StandInventory si) || si.Inventory != __instance || si.CanAttach(item, false))
				return true;

			if (si.CanSwap(item, out var swapItem))
			{
				fromInventory.MoveItemToThis(si.Inventory, swapItem!);
				return true;
			}

			si.ShowErrorMessage();
			return false;
		}

		[HarmonyPrefix]
		[HarmonyPatch(typeof(InventoryGui), nameof(InventoryGui.OnStackAll))]
		private static bool InventoryGui_OnStackAll(InventoryGui __instance)
		{
			var container = __instance.m_currentContainer;
			if (!container || !container.TryGetComponent(out StandInventory si))
				return true;

			si.SwapEquip();
			return false;
		}

		/// <summary>
		/// Holding use on a stand that allows it swaps the gear without opening the stand.
		/// </summary>
		[HarmonyPrefix]
		[HarmonyPatch(typeof(Player), nameof(Player.Interact))]
		private static bool Player_Interact(GameObject go, bool hold)
		{
			var si = go.GetComponentInParent<StandInventory>();
			if (!hold || !si || !si.CanHoldToEquip())
				return true;

			si.Inventory.RemoveAll();
			si.LoadInventory();
			si._equipping = true;
			si.SwapEquip();
			si._equipping = false;
			return false;
		}
	}
}
