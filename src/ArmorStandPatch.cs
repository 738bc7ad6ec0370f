/*
 * Harmony patches that route armor-stand interaction through the attached StandInventory. The
 * Switch's hover text and interact describe or open that inventory, alt-interact cycles poses, and
 * UseItem is blocked unless CanUseHotbarItem allows it. Pose changes also toggle the stand's
 * support objects and base mesh, and dropping an item closes the stand if it is open and
 * revalidates its pose.
 */
namespace ZenItemStands;

[HarmonyPatch]
internal static class ArmorStandPatch
{
	[HarmonyPostfix]
	[HarmonyPatch(typeof(ArmorStand), nameof(ArmorStand.Awake))]
	private static void ArmorStand_Awake(ArmorStand __instance)
	{
		if (!__instance.HasStandInventory(out _))
			return;

		// With pose changing off, a stand with an inventory is put back to pose 0 when it wakes.
		if (!Configs.EnableArmorStandPoseChange.Value)
		{
			__instance.ResetPose();
		}
	}

	[HarmonyPostfix]
	[HarmonyPatch(typeof(Switch), nameof(Switch.GetHoverText))]
	private static void ArmorStand_Switch_GetHoverText(Switch __instance, ref string __result)
	{
		var parentComp = __instance.GetComponentInParent<ArmorStand>();
		if (!parentComp || !parentComp.HasStandInventory(out var si))
		{
			return;
		}

		__result = si.GetHoverText();
	}

	[HarmonyPostfix]
	[HarmonyPatch(typeof(ArmorStand), nameof(ArmorStand.UpdateSupports))]
	private static void ArmorStand_UpdateSupports(ArmorStand __instance)
	{
		if (!Configs.EnableArmorStandPoseChange.Value) return;

		if (__instance.m_supports.Count == 0)
		{
			Warning("m_supports is length 0 when it should be at least 1, aborting.");
			return;
		}

		var supports = __instance.m_supports[0];
		var pose = __instance.m_pose;
		foreach (var supportList in supports.m_supports)
		{
			// Support objects are shown only in pose 0, and the mesh at New/Lod1/ArmorStand only
			// for poses 0 to 3.
			supportList.SetActive(pose == 0);
		}
		__instance.transform.Find("New/Lod1/ArmorStand").gameObject.SetActive(pose < 4);
	}

	[HarmonyPatch(typeof(ArmorStand), nameof(ArmorStand.SetPose))]
	private static class ArmorStandSetPose
	{
		[UsedImplicitly]
		private static void Prefix(ref bool effect)
		{
			// Every SetPose call runs with effect forced to false.
			effect = false;
		}

		[UsedImplicitly]
		private static void Postfix(ArmorStand __instance)
		{
			// Calling UpdateSupports after each pose change lets the postfix above refresh
			// supports and mesh for the new pose.
			__instance.UpdateSupports();

			Info($"{nameof(ArmorStand.SetPose)} index: {__instance.m_pose}");
		}
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(Switch), nameof(Switch.Interact))]
	private static bool ArmorStand_Switch_Interact(Switch __instance, Humanoid character,
		bool hold,
		bool alt,
		ref bool __result)
	{
		var parentComp = __instance.GetComponentInParent<ArmorStand>();
		if (!parentComp || !parentComp.HasStandInventory(out var si))
		{
			return true;
		}


		if (!hold) //Used to force action if held to allow drop through of use action
			__result = true;

		if (alt && Configs.EnableArmorStandPoseChange.Value)
		{
			if (!hold) //Normally I'd have said we don't need this, however if user has dump through on, you'll change it each second
			{
				parentComp.NextPose();
			}
		}
		else
		{
			si.Open();

			//Copied from WardAccessExt.Interact
			Game.instance.IncrementPlayerStat(PlayerStatType.ArmorStandUses);
		}
		return false;
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(ArmorStand), nameof(ArmorStand.UseItem))]
	private static bool ArmorStand_UseItem(ArmorStand __instance,
		ref bool __result)
	{
		if (!__instance.HasStandInventory(out var si) || si.CanUseHotbarItem())
		{
			return true;
		}

		// Returning false skips the original UseItem and reports it as not handled.
		__result = false;
		return false;
	}

	[HarmonyPostfix]
	[HarmonyPatch(typeof(ArmorStand), nameof(ArmorStand.RPC_DropItemByName))]
	private static void ArmorStand_RPC_DropItemByName(ArmorStand __instance)
	{
		if (__instance.IsThisStandOpen())
			InventoryGui.instance.Hide(); //Close inventory to trigger save and empty the items.
		if (__instance.TryGetComponent(out ArmorStandInventory inventory))
			inventory.ValidatePose();
	}
}
