/*
 * Replaces a pet's hover text and interaction when it carries a stand inventory. Without ward
 * access only the name and pet prompt show; interact splits into alt for retrieval, hold for the
 * item stand labelled with the pet's name, and plain use for the tameable's own interaction.
 */
namespace ZenItemStands;

[HarmonyPatch]
internal static class PetRock
{
	[HarmonyPrefix]
	[HarmonyPatch(typeof(Pet), nameof(Pet.GetHoverText))]
	private static bool Pet_GetHoverText(Pet __instance, ref string __result)
	{
		if (!__instance.HasStandInventory(out _))
			return true;

		if (!__instance.CanAccessWard())
		{
			__result = __instance.m_tameable.GetHoverName();
			__result += Localize($"\n{UI.PromptInteract} $hud_pet");
		}
		else
		{
			__result += __instance.m_tameable.GetHoverText();
			// The localized pet prompt is located in the text and the hold-to-equip hint appended
			// after it.
			__result = __result.Replace(Localize(">] $hud_pet"), Localize(">] $hud_pet ($msg_hold_equip_hover)"));
		}
		return false;
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(Pet), nameof(Pet.Interact))]
	private static bool Pet_Interact(Pet __instance, Humanoid user, bool alt, bool hold, ref bool __result)
	{
		if (!__instance.HasStandInventory(out var si))
			return true;

		if (alt) //Retrieve logic
		{
			__result = __instance.m_tameable.Interact(user, false, true);
		}
		else if (hold)
		{
			si.SetLabel(__instance.m_tameable.GetHoverName());
			__result = __instance.m_itemStand.Interact(user, false, false);
		}
		else //Feeding logic etc.
		{
			__result = __instance.m_tameable.Interact(user, false, false);
		}
		return false;
	}
}
