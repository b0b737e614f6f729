using System;
using System.IO;
using BepInEx.Configuration;
using UnityEngine;
using Xunit;

// The plugin's patches and settings are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RomeTweeksMod.Tests
{
	/// <summary>
	/// Loads the plugin once per process, as the BepInEx loader does, after a user has stored
	/// values of their own in its settings file.
	/// </summary>
	public static class Loader
	{
		public static readonly string ConfigPath = Path.Combine("BepInEx", "config", "cyretec.RomeTweeksMod.cfg");

		static Loader()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
			File.WriteAllText(ConfigPath, "[Stone Cost]\nProductionSmelterMaxOre = 33\nProductionDefaultMaxOre = 25\n");
			new GameObject("BepInEx_Manager").AddComponent<RomeTweeksMod>();
		}

		public static void Load()
		{
		}

		/// <summary>
		/// Runs the action with the setting at the given value, then puts the setting back.
		/// </summary>
		public static void With<T>(ConfigEntry<T> entry, T value, Action action)
		{
			T old = entry.Value;
			entry.Value = value;
			try
			{
				action();
			}
			finally
			{
				entry.Value = old;
			}
		}
	}
}
