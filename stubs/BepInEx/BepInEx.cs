// Replacement for the BepInEx plugin loader's library (assembly BepInEx), which no registry serves:
// the plugin attributes, BaseUnityPlugin and a working settings file, with only the members that
// the plugin calls. The file is BepInEx/config/<GUID>.cfg under the working directory.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute
	{
		public string GUID { get; }

		public BepInPlugin(string GUID, string Name, string Version)
		{
			this.GUID = GUID;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BepInProcess : Attribute
	{
		public BepInProcess(string ProcessName)
		{
		}
	}

	public abstract class BaseUnityPlugin : MonoBehaviour
	{
		public ConfigFile Config { get; }

		protected BaseUnityPlugin()
		{
			string guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
			Config = new ConfigFile(Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config", guid + ".cfg"));
		}
	}
}

namespace BepInEx.Configuration
{
	public class ConfigEntry<T>
	{
		public T Value { get; set; }
	}

	/// <summary>
	/// The settings file: a [section] line heads each section, and each setting is a
	/// "key = value" line under it, after its description in "##" lines.
	/// </summary>
	public class ConfigFile
	{
		private readonly string m_path;
		private readonly Dictionary<string, string> m_stored = new Dictionary<string, string>();
		private readonly List<(string section, string key, string description, Func<string> value)> m_bound = new List<(string, string, string, Func<string>)>();

		public ConfigFile(string path)
		{
			m_path = path;
			if(!File.Exists(path))return;
			string section = "";
			foreach (string line in File.ReadAllLines(path).Select(l => l.Trim()))
			{
				if(line.StartsWith("[") && line.EndsWith("]"))
					section = line.Substring(1, line.Length - 2);
				else if(!line.StartsWith("#") && line.Contains("="))
				{
					int equals = line.IndexOf('=');
					m_stored[section + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
				}
			}
		}

		public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
			ConfigEntry<T> entry = new ConfigEntry<T> { Value = defaultValue };
			if(m_stored.TryGetValue(section + "\n" + key, out string stored))
				entry.Value = (T)converter.ConvertFromInvariantString(stored);
			m_bound.Add((section, key, description + "\n# Default value: " + converter.ConvertToInvariantString(defaultValue), () => converter.ConvertToInvariantString(entry.Value)));
			Save();
			return entry;
		}

		private void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_path));
			using (StreamWriter writer = new StreamWriter(m_path))
			{
				foreach (var group in m_bound.GroupBy(b => b.section))
				{
					writer.WriteLine("[" + group.Key + "]");
					foreach (var b in group)
						writer.WriteLine("\n## " + b.description + "\n" + b.key + " = " + b.value());
					writer.WriteLine();
				}
			}
		}
	}
}
