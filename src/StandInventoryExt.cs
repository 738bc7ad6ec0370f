/*
 * Helpers that fetch the StandInventory on a component's object and check whether that object is
 * the one currently opened.
 */
namespace ZenItemStands;

internal static class StandInventoryExt
{
	public static bool HasStandInventory(this MonoBehaviour comp, out StandInventory si)
	{
		return comp.TryGetComponent(out si);
	}

	public static bool IsThisStandOpen(this MonoBehaviour comp)
	{
		return comp.gameObject.IsOpenedFrom();
	}
}
