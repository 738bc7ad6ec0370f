// Stand-in for the BepInEx plug-in loader: the plug-in attribute, the plug-in base and its config file.
using System.Globalization;
using System.Reflection;
using BepInEx.Configuration;
using PluginLib;
using UnityEngine;

namespace BepInEx
{
	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute
	{
		public BepInPlugin(string guid, string name, string version) => GUID = guid;
		public string GUID { get; }
	}

	public class BaseUnityPlugin : MonoBehaviour
	{
		public ConfigFile Config { get; }
		protected BaseUnityPlugin() => Config = new(Path.Combine("BepInEx", "config", GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
	}
}

namespace BepInEx.Configuration
{
	public class ConfigEntry<T>
	{
		public T Value { get; set; }
	}

	public class ConfigFile(string path)
	{
		readonly string[] m_lines = File.Exists(path) ? File.ReadAllLines(path) : [];

		/// <summary>
		/// Bind here only reads the file and ignores the description, while BepInEx's Bind also
		/// writes the entry and its default to the config file.
		/// </summary>
		public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
		{
			string current = null, text = null;
			foreach (var line in m_lines.Select(l => l.Trim()))
				if (line.StartsWith('[')) current = line.Trim('[', ']');
				else if (current == section && line.Split('=', 2) is [var k, var v] && k.Trim() == key) text = v.Trim();
			if (text is null) return new() { Value = defaultValue };
			var list = new StringList();
			list.AddRange(text.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries));
			return new() { Value = (T)(defaultValue is StringList ? list : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)) };
		}
	}
}
