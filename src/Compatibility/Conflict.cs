namespace ZenItemStands.Compatibility;

internal static class Conflict
{
	/// <summary>
	/// True while a Harmony owner other than this plug-in patches Switch.Interact.
	/// </summary>
	public static bool IsConflict => Harmony.GetPatchInfo(AccessTools.Method(typeof(Switch), nameof(Switch.Interact)))?.Owners.Any(owner => owner != Plugin.PluginGuid) ?? false;
}
