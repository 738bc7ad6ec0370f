/*
 * Shows the item attached to an item stand as a one-cell inventory that the base StandInventory
 * opens like a container. LoadInventory reads the attached item from the stand's ZDO, and
 * UpdateVisualFromContainer writes the cell back to the ZDO only when the two differ. The stand's
 * own CanAttach decides which items count as the same type, which can be attached and which can be
 * swapped.
 */
namespace ZenItemStands;

/// <summary>
/// StandInventory designed for Item Stands: one cell for the stand's one item.
/// </summary>
internal class ItemStandInventory : StandInventory
{
	private ItemStand _stand = null!;

	protected override void Awake()
	{
		// This throws when the object has no ItemStand, so every later member can use _stand
		// without a null check.
		if (!TryGetComponent(out _stand)) throw new Exception($"ItemStand component not found on {name}");

		SetupInventory(_stand.m_name, 1);
		base.Awake();
	}

	public override void ShowErrorMessage()
	{
		Player.m_localPlayer.Message(MessageHud.MessageType.Center, "$piece_itemstand_cantattach");
	}

	/// <summary>
	/// standItem is ignored, so any item the stand accepts matches. CanSwap therefore picks the
	/// stored item for every attachable incoming item.
	/// </summary>
	protected override bool IsSameType(ItemDrop.ItemData standItem, ItemDrop.ItemData compareItem) => _stand.CanAttach(compareItem);

	private ItemDrop.ItemData? GetAttachedItemData() => GetItemDataFromZDO(_stand.GetAttachedItem(), 0);

	protected override bool IsStandInventoryDiff()
	{
		var item = GetAttachedItemData();
		// The counts must match (0 or 1), and the stored item's prefab, quality, variant and
		// durability must be present. For example, a stand holding SwordBronze with an empty cell
		// compares 0 to 1 and reports a difference.
		return Inventory.NrOfItems() != (item is null ? 0 : 1) || (item is not null && !Inventory.HaveItemData(item));
	}

	protected override bool CanAttach(ItemDrop.ItemData item, bool ignoreExisting) => _stand.CanAttach(item) && (ignoreExisting || !_stand.HaveAttachment());

	protected override bool CanSwap(ItemDrop.ItemData externItem, out ItemDrop.ItemData? swapItem)
	{
		swapItem = Inventory.GetAllItems().FirstOrDefault(item => IsSameType(item, externItem));
		return swapItem is not null;
	}

	/// <summary>
	/// The stand's item goes to the player and is equipped; the player's equipped item that the
	/// stand takes goes onto the stand.
	/// </summary>
	public override void SwapEquip()
	{
		var player = Player.m_localPlayer;
		var playerInventory = player.GetInventory();
		// The equipped item is picked before the loop, so an item the loop hands to the player is
		// not the one sent back. For example, with ShieldWood on the stand and SwordBronze
		// equipped, the player ends with ShieldWood equipped and the stand with SwordBronze.
		var equippedItem = playerInventory.GetEquippedItems().FirstOrDefault(_stand.CanAttach);

		// ToArray copies the list because items leave Inventory during the loop.
		foreach (var itemData in Inventory.GetAllItems().ToArray())
		{
			EquipItemSwap(player, itemData);
		}

		if (equippedItem is null) return;
		player.UnequipItem(equippedItem, false);
		Inventory.MoveItemToThis(playerInventory, equippedItem);
	}

	protected override void UpdateVisualFromContainer()
	{
		if (!IsStandInventoryDiff()) return;

		var item = Inventory.GetAllItems().FirstOrDefault();
		Nview.ClaimOwnership();
		var zdo = Nview.GetZDO();
		// Zeros are written when the cell is empty, so HaveAttachment, which tests for a non-zero
		// value, sees the stand as bare.
		zdo.Set(ItemStand.s_itemKeyHash, item?.m_dropPrefab.GetPrefabHash() ?? 0);
		zdo.Set(ItemStand.s_variantKeyHash, item?.m_variant ?? 0);
		if (item is not null)
			ItemDrop.SaveToZDO(item, zdo, 0);

		_stand.UpdateVisual();
	}

	protected override void LoadInventory()
	{
		var data = GetAttachedItemData();
		if (data is not null)
			Inventory.AddItem(data);
	}

	protected override bool IsStackAllButtonVisible() => Configs.EnableItemStandEquipButton.Value;

	protected override bool CanHoldToEquip() => false;

	public override string GetHoverText()
	{
		var text = base.GetHoverText();
		if (Configs.ShowItemOnStandName.Value && GetAttachedItemData() is { } item)
			text += $"\n{Localize(item.GetName())}";
		// The orientation hint needs both ward access and orientations on the stand.
		if (this.CanAccessWard() && _stand.HasOrientations())
			text += $"\n{Localize($"{UI.PromptInteractAlt} $hud_changeorientation")}";
		return text;
	}
}
