namespace ZenItemStands;

[HarmonyPatch]
internal static class ItemStandPatch
{
	/// <summary>
	/// Alt on a stand with orientations turns it as the original does; any other use opens the
	/// stand inventory.
	/// </summary>
	[HarmonyPrefix]
	[HarmonyPatch(typeof(ItemStand), nameof(ItemStand.Interact))]
	private static bool ItemStand_Interact(ItemStand __instance, bool hold, bool alt, ref bool __result)
	{
		if (!__instance.HasStandInventory(out var si) || (alt && __instance.HasOrientations()))
			return true;

		if (!hold)
			__result = true;

		si.Open();
		return false;
	}

	[HarmonyPostfix]
	[HarmonyPatch(typeof(ItemStand), nameof(ItemStand.GetHoverText))]
	private static void ItemStand_GetHoverText(ItemStand __instance, ref string __result)
	{
		if (__instance.HasStandInventory(out var si))
			__result = si.GetHoverText();
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(ItemStand), nameof(ItemStand.UseItem))]
	private static bool ItemStand_UseItem(ItemStand __instance, ref bool __result)
	{
		if (!__instance.HasStandInventory(out var si) || si.CanUseHotbarItem())
			return true;

		__result = false;
		return false;
	}
}
