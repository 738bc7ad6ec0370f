/*
 * Mirrors an ArmorStand's attached items into a container inventory. LoadInventory fills the
 * container from the stand, and UpdateVisualFromContainer writes the container back when the two
 * differ, by clearing every slot and attaching each item to the first free slot that accepts it.
 * CanAttach applies the stand's slot rules plus an attach-point check, and SwapEquip exchanges the
 * stand's items with the player's equipped gear. Pose handling resets the pose once chest and legs
 * are no longer both attached.
 */
namespace ZenItemStands;

/// <summary>
/// StandInventory designed for Armor Stands
/// </summary>
internal class ArmorStandInventory : StandInventory
{
	private ArmorStand _stand = null!;

	protected override void Awake()
	{
		if (!TryGetComponent(out _stand)) throw new Exception($"ArmorStand component not found on {name}");

		// The container gets one cell per stand slot.
		SetupInventory(_stand.m_name, _stand.m_slots.Count);

		GetComponentInChildren<Switch>()
			.m_name = _stand.m_name; //Update the name for the default armor stand in the cachet room

		base.Awake();
	}

	public override void ShowErrorMessage()
	{
		Player.m_localPlayer.Message(MessageHud.MessageType.Center, "$piece_armorstand_cantattach");
	}

	protected override bool IsSameType(ItemDrop.ItemData armorItem, ItemDrop.ItemData compareItem)
	{
		// Two items count as the same type when the slot currently showing armorItem, matched by
		// item name, would also accept compareItem; an item that no slot shows never matches.
		var slot = GetSlot(armorItem);
		return slot is not null && _stand.CanAttach(slot, compareItem);
	}

	private ArmorStand.ArmorStandSlot? GetSlot(ItemDrop.ItemData item)
	{
		return _stand.m_slots.FirstOrDefault(slot => slot.m_currentItemName == item.GetName());
	}

	private ItemDrop.ItemData? GetAttachedItemData(int index)
	{
		var itemHash = _stand.GetAttachedItem(index);

		Debug($"Index: {index} Item: {itemHash}");
		return GetItemDataFromZDO(itemHash, index);
	}

	protected override bool IsStandInventoryDiff()
	{
		var itemCount = 0;

		for (var i = 0; i < _stand.m_slots.Count; i++)
		{
			var item = GetAttachedItemData(i);
			if (item is not null)
			{
				// Any attached item missing from the container is a difference; otherwise the
				// counts are compared, so extra container items also count. Example: the stand
				// shows 2 items and the container holds those 2 plus a third, so 2 != 3 and the
				// result is true.
				if (!Inventory.HaveItemData(item))
				{
					Info($"Diff Item: {item.GetName()}");
					return true;
				}
				itemCount++;
			}
		}

		var diff = itemCount != Inventory.NrOfItems();
		if (!diff)
		{
			Debug($"Container and stand are identical: {itemCount} items");
		}
		return diff;
	}

	protected override bool CanAttach(ItemDrop.ItemData item, bool ignoreExisting) => CanAttach(item, out _, ignoreExisting);

	/// <param name="index">Index of slot or -1 if not found</param>
	private bool CanAttach(ItemDrop.ItemData item, out int index, bool ignoreExisting)
	{
		// Logic from ArmorStand.UseItem
		bool CanAttachAt(int i)
		{
			var itemSlot = _stand.m_slots[i];

			if (!_stand.CanAttach(itemSlot, item))
				return false;

			if (!ignoreExisting && _stand.HaveAttachment(i))
				return false;

			// Chest and legs always pass; any other item needs a child transform on its drop
			// prefab whose name starts with "attach".
			switch (item.m_shared.m_itemType)
			{
				case ItemDrop.ItemData.ItemType.Chest or ItemDrop.ItemData.ItemType.Legs:
					return true;
				default:
					foreach (Transform attach in item.m_dropPrefab.transform)
					{
						if (attach.name.StartsWith("attach"))
						{
							return true;
						}
					}
					return false;
			}
		}

		// The first acceptable slot wins, so index ends as the lowest matching slot, or stays -1
		// when none fits.
		index = -1;

		//Find a slot that we can attach to
		for (var i = 0; i < _stand.m_slots.Count; i++)
		{
			if (CanAttachAt(i))
			{
				index = i;
				return true;
			}
		}
		return false;
	}

	protected override bool CanSwap(ItemDrop.ItemData externItem, out ItemDrop.ItemData? swapItem)
	{
		if (CanAttach(externItem, true)) //We ignore existing so we can use the same logic to find which slot we're in (Potential for unwanted swaps if multiple slots support same item)
		{
			// The swap partner is the first container item whose current slot also accepts
			// externItem.
			var items = Inventory.GetAllItems();
			foreach (var item in items)
			{
				if (IsSameType(item, externItem))
				{
					swapItem = item;
					return true;
				}
			}
		}

		swapItem = null;
		return false;
	}

	public override void SwapEquip()
	{
		var inventory = Inventory;
		var player = Player.m_localPlayer;
		var playerEquippedItems = player.GetInventory().GetEquippedItems();

		// Hidden hand items are added so that weapons the player has put away are also offered to
		// the stand.
		if (player.m_hiddenLeftItem is not null)
			playerEquippedItems.Add(player.m_hiddenLeftItem);
		if (player.m_hiddenRightItem is not null)
			playerEquippedItems.Add(player.m_hiddenRightItem);

		// The loop runs over a copy of the item list, so changes EquipItemSwap makes to this
		// inventory do not disturb it.
		foreach (var itemData in inventory.GetAllItems().ToArray())
		{
			EquipItemSwap(player, itemData);
		}

		player.HideHandItems();

		var playerInventory = player.GetInventory();
		foreach (var itemData in playerEquippedItems)
		{
			// Only gear the player still holds after the swaps, and that fits a free slot
			// (ignoreExisting is false), is unequipped and moved onto the stand.
			if (playerInventory.ContainsItem(itemData) && CanAttach(itemData, false))
			{
				player.UnequipItem(itemData, false);
				inventory.MoveItemToThis(playerInventory, itemData);
			}
		}
	}

	private bool AttachItem(ItemDrop.ItemData item)
	{
		if (!CanAttach(item, out var slotIndex, false)) { return false; }

		// Ownership is claimed before the writes so this client can set the item hash, variant and
		// saved item data under the slot's ZDO keys.
		Nview.ClaimOwnership();

		var zdo = Nview.GetZDO();
		zdo.Set(ArmorStand.s_itemKeyHashes[slotIndex], item.m_dropPrefab.GetPrefabHash());
		zdo.Set(ArmorStand.s_variantKeyHashes[slotIndex], item.m_variant);
		ItemDrop.SaveToZDO(item, zdo, slotIndex);
		return true;
	}

	protected override void UpdateVisualFromContainer()
	{
		if (!IsStandInventoryDiff()) { return; }
		Info("Updating visuals and slot data");

		ClearArmorStand();

		// Count calls AttachItem on each container item in order, so each item takes the first
		// free slot it fits and counter is the number placed; items with no free slot are left off
		// the stand.
		var counter = Inventory.GetAllItems().Count(AttachItem);

		//Update visually/with new values
		_stand.UpdateVisual();

		_stand.m_effects.Create(transform.position, transform.rotation);
		Info($"{nameof(ArmorStand)} loaded {counter} items from container");
		// Runs after attaching so a stand that no longer has both chest and legs goes back to pose
		// 0.
		ValidatePose();
	}

	private void ClearArmorStand()
	{
		// Set visual item at slot to 0
		for (var i = 0; i < _stand.m_slots.Count; i++)
		{
			// Only the ZDO owner clears the stored hashes and variants, but every client clears
			// the visual item.
			if (Nview.IsOwner())
			{
				var zdo = Nview.GetZDO();
				zdo.Set(ArmorStand.s_itemKeyHashes[i], 0); //Clear out hash
				zdo.Set(ArmorStand.s_variantKeyHashes[i], 0); //Clear out variant
			}
			_stand.SetVisualItem(i, 0);
		}
		_stand.UpdateSupports(); //Update supports to remove inactive poses
	}

	protected override void LoadInventory()
	{
		Info("Fill inventory from slots");
		for (var i = 0; i < _stand.m_slots.Count; i++)
		{
			if (_stand.HaveAttachment(i))
			{
				var data = GetAttachedItemData(i);
				if (data is not null)
				{
					Inventory.AddItem(data);
					Info($"Added item to container from ArmorStand slot: {data.GetName()}");
				}
			}
		}
	}

	protected override bool IsStackAllButtonVisible() => Configs.EnableArmorStandEquipButton.Value && !Compatibility.Conflict.IsConflict;

	protected override bool CanHoldToEquip() => !Compatibility.Conflict.IsConflict && Configs.EnableArmorStandHoldToEquip.Value;

	public void ValidatePose()
	{
		if (Configs.EnableArmorStandPoseChange.Value && !_stand.HasChestAndLegItem())
		{
			_stand.ResetPose();
		}
	}

	/// <summary>
	/// Shared by every instance and cleared on each call, so hover text is built without a new
	/// builder each time.
	/// </summary>
	static readonly StringBuilder Sb = new();

	public override string GetHoverText()
	{
		Sb.Clear();
		Sb.Append(base.GetHoverText());
		// The pose prompt shows only with ward access, pose changing enabled, and both chest and
		// legs attached, the same condition under which ValidatePose keeps the current pose.
		if (this.CanAccessWard() && Configs.EnableArmorStandPoseChange.Value && _stand.HasChestAndLegItem())
			Sb.Append($"\n{Localize($"{UI.PromptInteractAlt} $hud_changeorientation")}");
		return Sb.ToString();
	}
}
