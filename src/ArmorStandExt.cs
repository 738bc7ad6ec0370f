namespace ZenItemStands;

internal static class ArmorStandExt
{
	/// <summary>
	/// Sets the pose to the default pose.
	/// </summary>
	public static void ResetPose(this ArmorStand armorStand)
	{
		// Skips the RPC when the stand is already at pose 0.
		if (armorStand.m_pose != 0)
			armorStand.m_nview.InvokeRPC(ZNetView.Everybody, "RPC_SetPose", 0);
	}

	/// <summary>
	/// Sets the pose to the next pose or the initial pose if the current pose is the last one.
	/// </summary>
	public static void NextPose(this ArmorStand armorStand)
	{
		// Wraps around: with m_poseCount 5, pose 4 goes to 0. m_poseCount must be above zero.
		armorStand.m_nview.InvokeRPC(ZNetView.Everybody, "RPC_SetPose", (armorStand.m_pose + 1) % armorStand.m_poseCount);
	}

	/// <summary>
	/// A hash of 0 means an empty slot. The loop stops as soon as both chest and legs are found.
	/// </summary>
	public static bool HasChestAndLegItem(this ArmorStand armorStand)
	{
		bool hasChest = false, hasLegs = false;

		for (int i = 0; i < armorStand.m_slots.Count; i++)
		{
			var hash = armorStand.GetAttachedItem(i);
			if (hash != 0)
			{
				ItemDrop dropComponent = ObjectDB.instance.GetItemPrefab(hash).GetComponent<ItemDrop>();
				if (dropComponent.m_itemData.IsItemType(ItemDrop.ItemData.ItemType.Chest))
					hasChest = true;
				if (dropComponent.m_itemData.IsItemType(ItemDrop.ItemData.ItemType.Legs))
					hasLegs = true;

				if (hasChest && hasLegs)
					return true;
			}
		}
		return false;
	}
}
