/*
 * After the scene's prefabs are registered, removes ArmorStand slots whose visual slot repeats an
 * earlier one, keeping the first slot for each VisSlot. When IsEnabled is set, it then logs each
 * remaining slot and its supported item types.
 */
namespace ZenItemStands;

[HarmonyPatch]
internal static class ArmorStandFix
{
	/// <summary>
	/// Fix ArmorStand.ArmorStandSlot Duplicates
	/// </summary>
	[HarmonyPostfix]
	[HarmonyPatch(typeof(ZNetScene), nameof(ZNetScene.Awake))]
	private static void ZNetScene_Awake()
	{
		if (!GlobalStatic.TryGetPrefab<ArmorStand>(nameof(ArmorStand), out var armorStand))
		{
			Error("ArmorStand prefab is missing");
			return;
		}

		var slots = armorStand.m_slots;

		var visSlots = new HashSet<VisSlot>();
		var removeSlots = new List<ArmorStand.ArmorStandSlot>();

		// Duplicates are only collected here and removed after the loop, because removing from
		// m_slots while enumerating it would throw.
		foreach (var slot in armorStand.m_slots)
		{
			var visSlot = slot.m_slot;
			// Check if the set contains the visSlot
			if (visSlots.Contains(visSlot))
			{
				removeSlots.Add(slot);
			}
			visSlots.Add(visSlot);
		}

		if (removeSlots.Count > 0)
		{
			Info($"Fix ArmorStand: Too many slots, expected: {visSlots.Count}, found {slots.Count}, removing {removeSlots.Count} duplicates");

			foreach (var remove in removeSlots)
			{
				slots.Remove(remove);
			}
		}

		if (IsEnabled)
		{
			Info($"Setup ArmorStand Inventory with {slots.Count} slots");

			foreach (var slot in slots)
			{
				Info($"slot {slot.m_slot}");
				foreach (var type in slot.m_supportedTypes)
				{
					Info($"- supported type: {type}");
				}
			}
		}
	}
}
