// Stand-in for the maker's helper library: logging, config, text, prefab look-up, hot load and extensions.
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;

namespace PluginLib;

public static class Log
{
	public static bool IsEnabled;
	public static void Info(object message) => Console.WriteLine($"[Info] {message}");
	public static void Warning(object message) => Console.WriteLine($"[Warning] {message}");
	public static void Error(object message) => Console.WriteLine($"[Error] {message}");
	public static void Debug(object message) { if (IsEnabled) Console.WriteLine($"[Debug] {message}"); }
}

public static class Lib
{
	internal static ConfigFile PluginConfig;
	public static ConfigEntry<T> Define<T>(bool synced, string section, string key, T value, string description) => PluginConfig.Bind(section, key, value, description);
	public static string Localize(string text) => Localization.instance.Localize(text);
}

public class StringList : List<string>;

public static class UI
{
	public const string PromptInteract = "[<color=yellow><b>$KEY_Use</b></color>]";
	public const string PromptInteractAlt = "[<color=yellow><b>$KEY_AltPlace + $KEY_Use</b></color>]";
}

public static class GlobalStatic
{
	public static bool TryGetPrefab<T>(string name, out T component) => (component = ZNetScene.instance.GetPrefab(name) is { } prefab ? prefab.GetComponent<T>() : default) != null;
}

public class HotLoad
{
	readonly List<Component> m_tracked = [];
	public void Track(Component component) => m_tracked.Add(component);
}

public abstract class ModPlugin<T> : BaseUnityPlugin where T : ModPlugin<T>
{
	public static T Instance { get; private set; }
	public HotLoad HotLoad { get; } = new();
	protected ModPlugin() { Instance = (T)this; Lib.PluginConfig = Config; }
}

public static class Extensions
{
	public static bool CanAccessWard(this Component component, bool flash = false) => PrivateArea.CheckAccess(component.transform.position, 0, flash);
	public static bool IsOpenedFrom(this GameObject go) => InventoryGui.instance.IsContainerOpen() && InventoryGui.instance.m_currentContainer.gameObject == go;
	public static int GetPrefabHash(this GameObject go) => go.name.GetHashCode();

	public static bool HaveItemData(this Inventory inventory, ItemDrop.ItemData item) => inventory.GetAllItems().Any(i =>
		i.m_dropPrefab == item.m_dropPrefab && i.m_quality == item.m_quality && i.m_variant == item.m_variant && i.m_durability == item.m_durability);
}
