using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using Xunit;

namespace RomeTweeksMod.Tests
{
	public class LoadTests
	{
		/// <summary>
		/// Load has an empty body, but calling it runs Loader's static constructor first, so the
		/// settings file is written and the plugin is loaded before any test here runs.
		/// </summary>
		public LoadTests() => Loader.Load();

		[Fact]
		public void SettingsFileListsEverySettingAndTheUsersValueIsUsed()
		{
			string settings = File.ReadAllText(Loader.ConfigPath);
			// The pattern matches only "key = value" lines, since "[section]", "##" and "# Default
			// value" lines do not start with a word character, so it counts the bound settings.
			Assert.Equal(81, Regex.Matches(settings, @"^\w+ = ", RegexOptions.Multiline).Count);
			Assert.Contains("enableDropsPatch = True", settings);
			Assert.Contains("oreDropMult = 2", settings);
			Assert.Contains("pieceGraustenRoof45ArchCornerCost = 1", settings);
			// Bind took 33 from the file Loader wrote, and Save wrote the entry's current value
			// back rather than the default.
			Assert.Contains("ProductionSmelterMaxOre = 33", settings);

			Assert.Equal(33, ProductionTests.Wake("$piece_smelter").m_maxOre);
		}

		[Fact]
		public void EveryPatchIsAppliedOnce()
		{
			List<Patches> patches = Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo).ToList();
			// Six methods are patched but seven prefixes and postfixes are counted, so one method
			// carries two.
			Assert.Equal(6, patches.Count);
			Assert.Equal(7, patches.Sum(p => p.Prefixes.Count + p.Postfixes.Count));
			Assert.All(patches, p => Assert.Equal(new[] { "cyretec.RomeTweeksMod" }, p.Owners));
		}
	}

	public class ProductionTests
	{
		public ProductionTests() => Loader.Load();

		/// <summary>
		/// The component is added while the prefab is inactive, so its Awake waits until
		/// SetActive(true); by then m_name is set, and the patched Awake can tell which kind of
		/// smelter it is.
		/// </summary>
		internal static Smelter Wake(string kind)
		{
			GameObject prefab = new GameObject(kind);
			prefab.SetActive(false);
			Smelter smelter = prefab.AddComponent<Smelter>();
			smelter.m_name = kind;
			prefab.SetActive(true);
			return smelter;
		}

		/// <summary>
		/// Every kind is expected to take 2 seconds per product; only the fuel, ore and
		/// fuel-per-product limits differ.
		/// </summary>
		[Theory]
		[InlineData("$piece_charcoalkiln", 0, 50, 1)]
		[InlineData("$piece_smelter", 50, 33, 1)]
		[InlineData("$piece_windmill", 0, 50, 0)]
		[InlineData("$piece_blastfurnace", 50, 20, 1)]
		[InlineData("$piece_eitrrefinery", 50, 25, 1)]
		public void EachSmelterKindTakesItsOwnSettings(string kind, int maxFuel, int maxOre, int fuelPerProduct)
		{
			Smelter smelter = Wake(kind);
			Assert.Equal((maxFuel, maxOre, fuelPerProduct, 2f), (smelter.m_maxFuel, smelter.m_maxOre, smelter.m_fuelPerProduct, smelter.m_secPerProduct));
		}

		[Fact]
		public void SwitchedOffLeavesThePrefabValues()
		{
			Loader.With(RomeTweeksMod.enableFastProductionPatch, false, () =>
			{
				Smelter smelter = Wake("$piece_smelter");
				// These are the Smelter stub's field defaults, so with the switch off, Awake
				// changes nothing.
				Assert.Equal((20, 10, 2, 30f), (smelter.m_maxFuel, smelter.m_maxOre, smelter.m_fuelPerProduct, smelter.m_secPerProduct));
			});
		}
	}

	public class PieceCostTests
	{
		public PieceCostTests() => Loader.Load();

		/// <summary>
		/// The last name belongs to no cost family, so its cost of 9 is expected to stay.
		/// </summary>
		private static readonly string[] pieces = { "stone_wall_4x2", "iron_grate", "blackmarble_1x1", "Piece_grausten_floor_2x2", "piece_grausten_roof_45", "wood_wall_roof" };

		/// <summary>
		/// Makes a prefab of each piece costing 9, wakes the ObjectDB, and gives each piece's cost.
		/// </summary>
		private static int[] CostsAfterObjectDBAwake()
		{
			Piece[] prefabs = pieces.Select(name =>
			{
				GameObject prefab = new GameObject(name);
				prefab.SetActive(false);
				Piece piece = prefab.AddComponent<Piece>();
				piece.m_resources = new[] { new Piece.Requirement { m_amount = 9 }, new Piece.Requirement { m_amount = 9 } };
				return piece;
			}).ToArray();
			new GameObject("_GameMain").AddComponent<ObjectDB>();
			// Only the first requirement's amount is expected to change; the second must still be
			// 9.
			Assert.All(prefabs, p => Assert.Equal(9, p.m_resources[1].m_amount));
			return prefabs.Select(p => p.m_resources[0].m_amount).ToArray();
		}

		[Fact]
		public void NamedPiecesTakeTheirOwnCostAndOthersKeepTheirs()
		{
			// Expected {1, 3, 1, 5, 7, 9}: stone wall, black marble and wood roof are untouched by
			// these settings, the iron grate takes ironGateCost, and the two grausten pieces take
			// their own settings.
			Loader.With(RomeTweeksMod.pieceGraustenFloor2x2Cost, 5, () =>
				Loader.With(RomeTweeksMod.pieceGraustenRoof45Cost, 7, () =>
					Loader.With(RomeTweeksMod.ironGateCost, 3, () =>
						Assert.Equal(new[] { 1, 3, 1, 5, 7, 9 }, CostsAfterObjectDBAwake()))));
		}

		[Theory]
		[InlineData(nameof(RomeTweeksMod.enableStoneCostPatch), 0)]
		[InlineData(nameof(RomeTweeksMod.enableIronCostPatch), 1)]
		[InlineData(nameof(RomeTweeksMod.enableBlackMarbleCostPatch), 2)]
		[InlineData(nameof(RomeTweeksMod.enableGraustenCostPatch), 3)]
		public void EachFamilyHasItsOwnSwitch(string family, int first)
		{
			var enable = (ConfigEntry<bool>)typeof(RomeTweeksMod).GetField(family).GetValue(null);
			int[] expected = { 1, 1, 1, 1, 1, 9 };
			expected[first] = 9;
			// The grausten switch covers both the floor and the roof. For example, first = 3 gives
			// {1, 1, 1, 9, 9, 9}, and first = 1 gives {1, 9, 1, 1, 1, 9}.
			if(first == 3)expected[4] = 9;
			Loader.With(enable, false, () => Assert.Equal(expected, CostsAfterObjectDBAwake()));
		}
	}

	public class SkillTests
	{
		public SkillTests() => Loader.Load();

		[Fact]
		public void DeathLeavesSkillLevels()
		{
			Skills skills = new GameObject("Player").AddComponent<Skills>();
			skills.m_skills["Pickaxes"] = 40f;
			skills.LowerAllSkills(0.05f);
			// Unpatched, the level would drop to 40 - 40 × 0.05 = 38.
			Assert.Equal(40f, skills.m_skills["Pickaxes"]);
		}
	}

	public class DropTests
	{
		public DropTests() => Loader.Load();

		private static readonly GameObject copper = new GameObject("CopperOre"), iron = new GameObject("IronOre"), stone = new GameObject("Stone"), resin = new GameObject("Resin");

		/// <summary>
		/// The null entry is kept in every expected result, so the multipliers must pass it
		/// through.
		/// </summary>
		private static DropTable Table() => new DropTable { m_drops = { copper, copper, copper, iron, stone, stone, stone, resin, null } };

		private static string Count(List<GameObject> drops) => string.Join(", ", drops.GroupBy(d => d == null ? "null" : d.name).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count()));

		private static string Mined()
		{
			MineRock rock = new GameObject("rock4_copper").AddComponent<MineRock>();
			rock.m_dropItems = Table();
			return Count(rock.Mine());
		}

		[Fact]
		public void MinedRockDropsMoreOreOfEachKind()
		{
			// With the stored multiplier, copper goes from 3 to 6 and iron from 1 to 2, while
			// stone, resin and null keep their counts.
			Assert.Equal("CopperOre 6, IronOre 2, null 1, Resin 1, Stone 3", Mined());
			// Outside mining and destroying, a drop list is left as it is.
			Assert.Equal("CopperOre 3, IronOre 1, null 1, Resin 1, Stone 3", Count(Table().GetDropList()));
		}

		[Fact]
		public void MultipliersRoundAndZeroRemoves()
		{
			Loader.With(RomeTweeksMod.oreDropMult, 0f, () =>
				Loader.With(RomeTweeksMod.stoneDropMult, 0.5f, () =>
					Assert.Equal("null 1, Resin 1, Stone 2", Mined())));
			Loader.With(RomeTweeksMod.stoneDropMult, 2f, () =>
				Assert.Equal("CopperOre 6, IronOre 2, null 1, Resin 1, Stone 6", Mined()));
		}

		[Fact]
		public void SwitchedOffLeavesDrops()
		{
			Loader.With(RomeTweeksMod.enableDropsPatch, false, () =>
				Assert.Equal("CopperOre 3, IronOre 1, null 1, Resin 1, Stone 3", Mined()));
		}

		/// <summary>
		/// The same table yields doubled ore when a Rock_destructible is destroyed, but the plain
		/// list for a Beech_Stub.
		/// </summary>
		[Theory]
		[InlineData("Rock_destructible", "CopperOre 6, IronOre 2, null 1, Resin 1, Stone 3")]
		[InlineData("Beech_Stub", "CopperOre 3, IronOre 1, null 1, Resin 1, Stone 3")]
		public void OnlyDestroyedRocksDropMoreOre(string name, string expected)
		{
			var destroyed = new GameObject(name).AddComponent<DropOnDestroyed>();
			destroyed.m_dropWhenDestroyed = Table();
			destroyed.OnDestroyed();
			Assert.Equal(expected, Count(destroyed.m_dropped));
		}
	}

	public class FoodTests
	{
		public FoodTests() => Loader.Load();

		[Fact]
		public void EatenFoodsCountInFull()
		{
			Player player = new GameObject("Player").AddComponent<Player>();
			ItemDrop.ItemData mead = new ItemDrop.ItemData();
			mead.m_shared.m_food = 50f;
			mead.m_shared.m_foodStamina = 30f;
			mead.m_shared.m_foodEitr = 10f;
			player.GetFoods().Add(new Player.Food { m_item = mead, m_health = 12f, m_stamina = 7f, m_eitr = 2f });
			player.GetTotalFoodValue(out float hp, out float stamina, out float eitr);
			// The totals are base plus the item's full values: 25 + 50 = 75, 50 + 30 = 80 and 0 +
			// 10 = 10, not the decayed 12, 7 and 2.
			Assert.Equal((75f, 80f, 10f), (hp, stamina, eitr));
		}
	}
}
