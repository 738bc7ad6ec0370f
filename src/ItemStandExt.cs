/*
 * Reports whether an item stand has more than one orientation setting.
 */
namespace ZenItemStands;

internal static class ItemStandExt
{
	public static bool HasOrientations(this ItemStand itemStand)
	{
		return itemStand.m_orientationSettings.Count > 1;
	}
}
