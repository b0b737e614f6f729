/*
 * Changes game balance through Harmony patches that this BepInEx plugin applies when it loads,
 * most of them switched by config entries bound in Awake. Awake binds every setting into static
 * fields and then calls PatchAll, so the patch methods read those fields whenever the game runs
 * the patched code. Smelter-type stations get their capacity and timing overwritten as each one
 * wakes. When the object database wakes, building pieces found by object name get the amount of
 * their first resource replaced. Drop lists from mined or destroyed rock are resized per item
 * name, using a static name that a prefix/postfix pair around DropOnDestroyed.OnDestroyed sets and
 * clears, while skill loss is skipped and eaten food values are reset to full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using BepInEx.Configuration;
using System.Reflection.Emit;
using System.Diagnostics;

namespace RomeTweeksMod
{
	/// <summary>
	/// The plugin attributes register the class with BepInEx under the three constants below and
	/// limit loading to valheim.exe; the class-level HarmonyPatch lets PatchAll process the patch
	/// methods declared directly in this class.
	/// </summary>
	[BepInPlugin(PluginGUID, PluginName, PluginVersion)]
	[BepInProcess("valheim.exe")]
	[HarmonyPatch]
	public class RomeTweeksMod : BaseUnityPlugin
	{
		/// <summary>
		/// The GUID is also the Harmony instance id, so every patch applied by PatchAll is
		/// registered under it.
		/// </summary>
		private const string PluginGUID = "cyretec.RomeTweeksMod";
		private const string PluginName = "Rome Tweek's Mod";
		private const string PluginVersion = "1.0.0";
		/// <summary>
		/// One Harmony instance per plugin object; Awake uses it once, after all config entries are
		/// bound.
		/// </summary>
		private readonly Harmony harmony = new(PluginGUID);
		/// <summary>
		/// Every entry below is static so the static patch methods can read it. All of them stay
		/// null until Awake binds them, which is why PatchAll is called only at the end of Awake.
		/// This flag gates the drop-list resizing in the GetDropList postfix.
		/// </summary>
		public static ConfigEntry<bool> enableDropsPatch;
		/// <summary>
		/// Multipliers for drop counts: ore applies to items whose name ends in "Ore", stone only
		/// to items named exactly "Stone"; a value of 1 leaves the count unchanged.
		/// </summary>
		public static ConfigEntry<float> oreDropMult;
		public static ConfigEntry<float> stoneDropMult;
		/// <summary>
		/// Gate for Smelter_Awake; when false, every station keeps the values its own Awake set.
		/// </summary>
		public static ConfigEntry<bool> enableFastProductionPatch;
		/// <summary>
		/// Overrides for the charcoal kiln, smelter, windmill and blast furnace, plus Default
		/// values that go to any other station with this component. SecPerProduct is an int here
		/// and is written into a float field, so only whole seconds can be set.
		/// </summary>
		public static ConfigEntry<int> ProductionCharcoalKilnMaxFuel;
		public static ConfigEntry<int> ProductionCharcoalKilnMaxOre;
		public static ConfigEntry<int> ProductionCharcoalKilnFuelPerProduct;
		public static ConfigEntry<int> ProductionCharcoalKilnSecPerProduct;
		public static ConfigEntry<int> ProductionSmelterMaxFuel;
		public static ConfigEntry<int> ProductionSmelterMaxOre;
		public static ConfigEntry<int> ProductionSmelterFuelPerProduct;
		public static ConfigEntry<int> ProductionSmelterSecPerProduct;
		public static ConfigEntry<int> ProductionWindmillMaxFuel;
		public static ConfigEntry<int> ProductionWindmillMaxOre;
		public static ConfigEntry<int> ProductionWindmillFuelPerProduct;
		public static ConfigEntry<int> ProductionWindmillSecPerProduct;
		public static ConfigEntry<int> ProductionBlastFurnaceMaxFuel;
		public static ConfigEntry<int> ProductionBlastFurnaceMaxOre;
		public static ConfigEntry<int> ProductionBlastFurnaceFuelPerProduct;
		public static ConfigEntry<int> ProductionBlastFurnaceSecPerProduct;
		public static ConfigEntry<int> ProductionDefaultMaxFuel;
		public static ConfigEntry<int> ProductionDefaultMaxOre;
		public static ConfigEntry<int> ProductionDefaultFuelPerProduct;
		public static ConfigEntry<int> ProductionDefaultSecPerProduct;
		/// <summary>
		/// Each building family has its own flag, checked inside every case of
		/// ObjectDB_Awake_Patch, so one family can be turned off while the others still apply.
		/// </summary>
		public static ConfigEntry<bool> enableStoneCostPatch;
		/// <summary>
		/// Stone piece costs, each written into the first resource entry of the piece with the
		/// matching object name.
		/// </summary>
		public static ConfigEntry<int> stoneWall4x2Cost;
		public static ConfigEntry<int> stoneWall2x1Cost;
		public static ConfigEntry<int> stoneWall1x1Cost;
		public static ConfigEntry<int> stoneFloor2x2Cost;
		public static ConfigEntry<int> stoneArchCost;
		public static ConfigEntry<int> stonePillarCost;
		public static ConfigEntry<int> stoneStairCost;
		public static ConfigEntry<bool> enableIronCostPatch;
		/// <summary>
		/// Iron piece costs, applied the same way as the stone ones.
		/// </summary>
		public static ConfigEntry<int> cageFloor1x1Cost;
		public static ConfigEntry<int> cageFloor2x2Cost;
		public static ConfigEntry<int> cageWall1x1Cost;
		public static ConfigEntry<int> cageWall2x2Cost;
		public static ConfigEntry<int> ironGateCost;
		public static ConfigEntry<bool> enableBlackMarbleCostPatch;
		/// <summary>
		/// Black marble piece costs, one entry per matched object name.
		/// </summary>
		public static ConfigEntry<int> blackMarble1x1Cost;
		public static ConfigEntry<int> blackMarble2x1x1Cost;
		public static ConfigEntry<int> blackMarble2x2x2Cost;
		public static ConfigEntry<int> blackMarbleFloorCost;
		public static ConfigEntry<int> blackMarbleFloorTriangleCost;
		public static ConfigEntry<int> blackMarbleStairCost;
		public static ConfigEntry<int> blackMarbleTipCost;
		public static ConfigEntry<int> blackMarbleBase1;
		public static ConfigEntry<int> blackMarbleBasecorner;
		public static ConfigEntry<int> blackMarbleOut1;
		public static ConfigEntry<int> blackMarbleOutCorner;
		public static ConfigEntry<int> blackMarbleArchCost;
		public static ConfigEntry<int> blackMarbleColumn1Cost;
		public static ConfigEntry<int> blackMarbleColumn2Cost;
		public static ConfigEntry<bool> enableGraustenCostPatch;
		public static ConfigEntry<int> graustenCost;
		/// <summary>
		/// Grausten piece costs, one entry per matched object name; the names they are matched
		/// against mix "Piece_" and "piece_" prefixes.
		/// </summary>
		public static ConfigEntry<int> pieceGraustenStoneLadderCost;
		public static ConfigEntry<int> pieceGraustenStoneStairCost;
		public static ConfigEntry<int> pieceGraustenFloor1x1Cost;
		public static ConfigEntry<int> pieceGraustenFloor2x2Cost;
		public static ConfigEntry<int> pieceGraustenFloor4x4Cost;
		public static ConfigEntry<int> pieceGraustenPillarBaseSmallCost;
		public static ConfigEntry<int> pieceGraustenPillarBaseMediumCost;
		public static ConfigEntry<int> pieceGraustenPillarBaseTaperedCost;
		public static ConfigEntry<int> pieceGraustenPillarBaseTaperedInvertedCost;
		public static ConfigEntry<int> pieceGraustenPillarBeamSmallCost;
		public static ConfigEntry<int> pieceGraustenPillarBeamMediumCost;
		public static ConfigEntry<int> pieceGraustenPillarArchSmallCost;
		public static ConfigEntry<int> pieceGraustenPillarArchCost;
		public static ConfigEntry<int> pieceGraustenWallArchCost;
		public static ConfigEntry<int> pieceGraustenWallArchInvertedCost;
		public static ConfigEntry<int> pieceGraustenWall1x2Cost;
		public static ConfigEntry<int> pieceGraustenWall2x2Cost;
		public static ConfigEntry<int> pieceGraustenWall4x2Cost;
		public static ConfigEntry<int> pieceGraustenWindow2x2Cost;
		public static ConfigEntry<int> pieceGraustenWindow4x2Cost;
		public static ConfigEntry<int> pieceGraustenRoof45Cost;
		public static ConfigEntry<int> pieceGraustenRoof45CornerCost;
		public static ConfigEntry<int> pieceGraustenRoof45Corner2Cost;
		public static ConfigEntry<int> pieceGraustenRoof45ArchCost;
		public static ConfigEntry<int> pieceGraustenRoof45ArchCorner2Cost;
		public static ConfigEntry<int> pieceGraustenRoof45ArchCornerCost;

		/// <summary>
		/// Name of the object whose DropOnDestroyed.OnDestroyed is running, or empty outside such a
		/// call. The OnDestroyed prefix writes it, the postfix clears it, and the GetDropList
		/// postfix reads it to tell rock drops from other drops. It is a single static value, so it
		/// only holds the latest call's name.
		/// </summary>
		private static string dropTableObject = "";
		
		//FastProduction
		[HarmonyPatch(typeof(Smelter), "Awake")]
		[HarmonyPostfix]
		private static void Smelter_Awake(ref string ___m_name, ref int ___m_maxFuel, ref int ___m_maxOre, ref int ___m_fuelPerProduct, ref float ___m_secPerProduct)
		{
			// Harmony passes the instance's fields by ref through the triple-underscore
			// parameters, so these assignments overwrite what the original Awake set. The switch
			// compares the exact localization token stored in m_name.
			if(enableFastProductionPatch.Value){
				// Names that match no case fall to default, so with the patch on, every other
				// station using this component gets the Default values instead of its own.
				switch(___m_name){
					case "$piece_charcoalkiln":
						___m_maxFuel = ProductionCharcoalKilnMaxFuel.Value;
						___m_maxOre = ProductionCharcoalKilnMaxOre.Value;
						___m_fuelPerProduct = ProductionCharcoalKilnFuelPerProduct.Value;
						// The int setting widens to the float field, for example 2 becomes 2.0
						// seconds per product.
						___m_secPerProduct = ProductionCharcoalKilnSecPerProduct.Value;
						break;
					case "$piece_smelter":
						___m_maxFuel = ProductionSmelterMaxFuel.Value;
						___m_maxOre = ProductionSmelterMaxOre.Value;
						___m_fuelPerProduct = ProductionSmelterFuelPerProduct.Value;
						___m_secPerProduct = ProductionSmelterSecPerProduct.Value;
						break;
					case "$piece_windmill":
						___m_maxFuel = ProductionWindmillMaxFuel.Value;
						___m_maxOre = ProductionWindmillMaxOre.Value;
						___m_fuelPerProduct = ProductionWindmillFuelPerProduct.Value;
						___m_secPerProduct = ProductionWindmillSecPerProduct.Value;
						break;
					case "$piece_blastfurnace":
						___m_maxFuel = ProductionBlastFurnaceMaxFuel.Value;
						___m_maxOre = ProductionBlastFurnaceMaxOre.Value;
						___m_fuelPerProduct = ProductionBlastFurnaceFuelPerProduct.Value;
						___m_secPerProduct = ProductionBlastFurnaceSecPerProduct.Value;
						break;
					// Stations whose m_name matches none of the four tokens end up here.
					default:
						___m_maxFuel = ProductionDefaultMaxFuel.Value;
						___m_maxOre = ProductionDefaultMaxOre.Value;
						___m_fuelPerProduct = ProductionDefaultFuelPerProduct.Value;
						___m_secPerProduct = ProductionDefaultSecPerProduct.Value;
						break;
				}
			}
		}
		//piece Stone
		[HarmonyPostfix]
		[HarmonyPatch(typeof(ObjectDB), "Awake")]
		public static void ObjectDB_Awake_Patch(ref ObjectDB __instance)
		{
			// FindObjectsOfTypeAll returns every loaded GameObject, inactive prefabs included.
			// Editing the prefabs here means every later placement reads the new cost. The whole
			// set is scanned again each time ObjectDB wakes.
			UnityEngine.Object[] objects = Resources.FindObjectsOfTypeAll(typeof(GameObject));
			for (int i = 0; i < objects.Length; i++)
			{
				// The cast holds because only GameObjects were requested.
				GameObject gameObject = (GameObject)objects[i];
				// Matching is exact and case-sensitive. Instantiated copies carry a "(Clone)"
				// suffix in their names, so only objects with the bare prefab names are changed.
				switch (gameObject.name)
				{
				//Stone
				case "stone_wall_4x2":
					// When the family's flag is off, break leaves this object untouched and the
					// loop moves on to the next one.
					if(!enableStoneCostPatch.Value)break;
					// Only m_resources[0] is set; any further requirements keep their amounts. The
					// object must carry a Piece with at least one resource entry, otherwise this
					// call throws and the remaining objects in this pass are not visited.
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stoneWall4x2Cost.Value;
					break;
				case "stone_wall_2x1":
					if(!enableStoneCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stoneWall2x1Cost.Value;
					break;
				case "stone_wall_1x1":
					if(!enableStoneCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stoneWall1x1Cost.Value;
					break;
				case "stone_floor_2x2":
					if(!enableStoneCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stoneFloor2x2Cost.Value;
					break;
				case "stone_arch":
					if(!enableStoneCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stoneArchCost.Value;
					break;
				case "stone_pillar":
					if(!enableStoneCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stonePillarCost.Value;
					break;
				case "stone_stair":
					if(!enableStoneCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = stoneStairCost.Value;
					break;
				
				//Iron
				case "iron_floor_1x1_v2":
					// Iron pieces follow the same rule: first resource amount only, gated by their
					// own flag.
					if(!enableIronCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = cageFloor1x1Cost.Value;
					break;
				case "iron_floor_2x2":
					if(!enableIronCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = cageFloor2x2Cost.Value;
					break;
				case "iron_wall_1x1":
					if(!enableIronCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = cageWall1x1Cost.Value;
					break;
				case "iron_wall_2x2":
					if(!enableIronCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = cageWall2x2Cost.Value;
					break;
				case "iron_grate":
					if(!enableIronCostPatch.Value)break;
					// The object name here is "iron_grate" while its setting is named
					// ironGateCost; the setting is the one bound in Awake under that key.
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = ironGateCost.Value;
					break;
				
				//Black marble
				case "blackmarble_1x1":
					// Black marble pieces follow the same pattern. Here, and in the cases that
					// follow, the setting name is what ties the config file key to the object
					// name.
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarble1x1Cost.Value;
					break;
				case "blackmarble_2x1x1":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarble2x1x1Cost.Value;
					break;
				case "blackmarble_2x2x2":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarble2x2x2Cost.Value;
					break;
				case "blackmarble_floor":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleFloorCost.Value;
					break;
				case "blackmarble_floor_triangle":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleFloorTriangleCost.Value;
					break;
				case "blackmarble_stair":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleStairCost.Value;
					break;
				case "blackmarble_tip":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleTipCost.Value;
					break;
				case "blackmarble_base_1":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleBase1.Value;
					break;
				case "blackmarble_basecorner":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleBasecorner.Value;
					break;
				case "blackmarble_out_1":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleOut1.Value;
					break;
				case "blackmarble_outcorner":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleOutCorner.Value;
					break;
				case "blackmarble_arch":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleArchCost.Value;
					break;
				case "blackmarble_column_1":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleColumn1Cost.Value;
					break;
				case "blackmarble_column_2":
					if(!enableBlackMarbleCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = blackMarbleColumn2Cost.Value;
					break;
				
				//Grausten
				case "Piece_grausten_stone_ladder":
					// Each grausten piece takes its own setting, as the pieces of the other families do.
					if(!enableGraustenCostPatch.Value)break;
					// The switch matches this case-sensitive object name, which starts with a
					// capital "P", exactly as written.
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenStoneLadderCost.Value;
					break;
				case "piece_grausten_stonestair":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenStoneStairCost.Value;
					break;
				case "Piece_grausten_floor_1x1":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenFloor1x1Cost.Value;
					break;
				case "Piece_grausten_floor_2x2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenFloor2x2Cost.Value;
					break;
				case "Piece_grausten_floor_4x4":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenFloor4x4Cost.Value;
					break;
				case "Piece_grausten_pillarbase_small":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarBaseSmallCost.Value;
					break;
				case "Piece_grausten_pillarbase_medium":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarBaseMediumCost.Value;
					break;
				case "Piece_grausten_pillarbase_tapered":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarBaseTaperedCost.Value;
					break;
				case "Piece_grausten_pillarbase_tapered_inverted":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarBaseTaperedInvertedCost.Value;
					break;
				case "Piece_grausten_pillarbeam_small":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarBeamSmallCost.Value;
					break;
				case "Piece_grausten_pillarbeam_medium":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarBeamMediumCost.Value;
					break;
				case "Piece_grausten_pillar_arch_small":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarArchSmallCost.Value;
					break;
				case "Piece_grausten_pillar_arch":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenPillarArchCost.Value;
					break;
				case "Piece_grausten_wall_arch":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWallArchCost.Value;
					break;
				case "Piece_grausten_wall_arch_inverted":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWallArchInvertedCost.Value;
					break;
				case "Piece_grausten_wall_1x2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWall1x2Cost.Value;
					break;
				case "Piece_grausten_wall_2x2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWall2x2Cost.Value;
					break;
				case "Piece_grausten_wall_4x2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWall4x2Cost.Value;
					break;
				case "Piece_grausten_window_2x2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWindow2x2Cost.Value;
					break;
				case "Piece_grausten_window_4x2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenWindow4x2Cost.Value;
					break;
				// The roof pieces use a lower-case "piece_" prefix, and the switch has to match
				// that exactly.
				case "piece_grausten_roof_45":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenRoof45Cost.Value;
					break;
				case "piece_grausten_roof_45_corner":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenRoof45CornerCost.Value;
					break;
				case "piece_grausten_roof_45_corner2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenRoof45Corner2Cost.Value;
					break;
				case "piece_grausten_roof_45_arch":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenRoof45ArchCost.Value;
					break;
				case "piece_grausten_roof_45_arch_corner2":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenRoof45ArchCorner2Cost.Value;
					break;
				case "piece_grausten_roof_45_arch_corner":
					if(!enableGraustenCostPatch.Value)break;
					gameObject.GetComponent<Piece>().m_resources[0].m_amount = pieceGraustenRoof45ArchCornerCost.Value;
					break;
				
				}
				
			}
		}
		//No Skill Patch
		[HarmonyPatch(typeof(Skills), "LowerAllSkills")]
		[HarmonyPrefix]
		private static bool Prefix() {
			// Returning false from a Harmony prefix skips the original LowerAllSkills, so skill
			// levels are never reduced by that call. No config flag guards this, so it is active
			// whenever the plugin loads.
			return false;
		}
		/// <summary>
		/// BepInEx calls this once when it loads the plugin. Every entry is bound before PatchAll
		/// so no patch can run against a null entry.
		/// </summary>
		private void Awake()
		{
			// Config.Bind returns the value already stored in the plugin's config file for this
			// section and key, or writes the given default if there is none. Renaming a key
			// therefore starts a new entry at its default.
			enableDropsPatch = Config.Bind<bool>("General", "enableDropsPatch", true, "Enable the drops patch");
			enableFastProductionPatch = Config.Bind<bool>("General", "enableFastProductionPatch", true, "Enable the Fast production patch");
			enableStoneCostPatch = Config.Bind<bool>("General", "enableStoneCostPatch", true, "Enable the Stone building pieces patch");
			enableIronCostPatch = Config.Bind<bool>("General", "enableIronCostPatch", true, "Enable the Iron building pieces patch");
			enableBlackMarbleCostPatch = Config.Bind<bool>("General", "enableBlackMarbleCostPatch", true, "Enable the Black marble building pieces patch");
			// Gate for the Grausten cases in ObjectDB_Awake_Patch.
			enableGraustenCostPatch = Config.Bind<bool>("General", "enableGraustenCostPatch", true, "Enable the Black marble building pieces patch");
			
			//Drops
			stoneDropMult = Config.Bind<float>("Drops", "stoneDropMult", 1, "Multiply the amount of stone dropped by this amount");
			// With the default of 2, an item ending in "Ore" that dropped 3 times drops 6 times.
			oreDropMult = Config.Bind<float>("Drops", "oreDropMult", 2, "Multiply the amount of ore dropped by this amount");
			
			//Production
			ProductionCharcoalKilnMaxFuel = Config.Bind<int>("Stone Cost", "ProductionCharcoalKilnMaxFuel", 0, "Max fuel that can be added");
			ProductionCharcoalKilnMaxOre = Config.Bind<int>("Stone Cost", "ProductionCharcoalKilnMaxOre", 50, "Max ore that can be added");
			ProductionCharcoalKilnFuelPerProduct = Config.Bind<int>("Stone Cost", "ProductionCharcoalKilnFuelPerProduct", 1, "How many fuel is consumed per product");
			// This value becomes the kiln's m_secPerProduct in Smelter_Awake.
			ProductionCharcoalKilnSecPerProduct = Config.Bind<int>("Stone Cost", "ProductionCharcoalKilnSecPerProduct", 2, "Cost of stone for this building piece");
			ProductionSmelterMaxFuel = Config.Bind<int>("Stone Cost", "ProductionSmelterMaxFuel", 50, "Max fuel that can be added");
			ProductionSmelterMaxOre = Config.Bind<int>("Stone Cost", "ProductionSmelterMaxOre", 20, "Max ore that can be added");
			ProductionSmelterFuelPerProduct = Config.Bind<int>("Stone Cost", "ProductionSmelterFuelPerProduct", 1, "How many fuel is consumed per product");
			ProductionSmelterSecPerProduct = Config.Bind<int>("Stone Cost", "ProductionSmelterSecPerProduct", 2, "How long take to produce one product");
			ProductionWindmillMaxFuel = Config.Bind<int>("Stone Cost", "ProductionWindmillMaxFuel", 0, "Max fuel that can be added");
			ProductionWindmillMaxOre = Config.Bind<int>("Stone Cost", "ProductionWindmillMaxOre", 50, "Max ore that can be added");
			// The windmill defaults to 0 fuel per product, and its max fuel is also 0.
			ProductionWindmillFuelPerProduct = Config.Bind<int>("Stone Cost", "ProductionWindmillFuelPerProduct", 0, "How many fuel is consumed per product");
			ProductionWindmillSecPerProduct = Config.Bind<int>("Stone Cost", "ProductionWindmillSecPerProduct", 2, "How long take to produce one product");
			ProductionBlastFurnaceMaxFuel = Config.Bind<int>("Stone Cost", "ProductionBlastFurnaceMaxFuel", 50, "Max fuel that can be added");
			ProductionBlastFurnaceMaxOre = Config.Bind<int>("Stone Cost", "ProductionBlastFurnaceMaxOre", 20, "Max ore that can be added");
			ProductionBlastFurnaceFuelPerProduct = Config.Bind<int>("Stone Cost", "ProductionBlastFurnaceFuelPerProduct", 1, "How many fuel is consumed per product");
			ProductionBlastFurnaceSecPerProduct = Config.Bind<int>("Stone Cost", "ProductionBlastFurnaceSecPerProduct", 2, "How long take to produce one product");
			// The Default values apply to every station whose m_name is none of the four matched
			// tokens.
			ProductionDefaultMaxFuel = Config.Bind<int>("Stone Cost", "ProductionDefaultMaxFuel", 50, "Max fuel that can be added");
			ProductionDefaultMaxOre = Config.Bind<int>("Stone Cost", "ProductionDefaultMaxOre", 20, "Max ore that can be added");
			ProductionDefaultFuelPerProduct = Config.Bind<int>("Stone Cost", "ProductionDefaultFuelPerProduct", 1, "How many fuel is consumed per product");
			ProductionDefaultSecPerProduct = Config.Bind<int>("Stone Cost", "ProductionDefaultSecPerProduct", 2, "How long take to produce one product");
			
			//Cost Stone Cost
			stoneWall4x2Cost = Config.Bind<int>("Stone Cost", "stoneWall4x2Cost", 1, "Cost of stone for this building piece");
			stoneWall2x1Cost = Config.Bind<int>("Stone Cost", "stoneWall2x1Cost", 1, "Cost of stone for this building piece");
			stoneWall1x1Cost = Config.Bind<int>("Stone Cost", "stoneWall1x1Cost", 1, "Cost of stone for this building piece");
			stoneFloor2x2Cost = Config.Bind<int>("Stone Cost", "stoneFloor2x2Cost", 1, "Cost of stone for this building piece");
			stoneArchCost = Config.Bind<int>("Stone Cost", "stoneArchCost", 1, "Cost of stone for this building piece");
			stonePillarCost = Config.Bind<int>("Stone Cost", "stonePillarCost", 1, "Cost of stone for this building piece");
			stoneStairCost = Config.Bind<int>("Stone Cost", "stoneStairCost", 1, "Cost of stone for this building piece");
			
			//Cost Iron
			cageFloor1x1Cost = Config.Bind<int>("Iron Cost", "cageFloor1x1Cost", 1, "Cost of iron for this building piece");
			cageFloor2x2Cost = Config.Bind<int>("Iron Cost", "cageFloor2x2Cost", 1, "Cost of iron for this building piece");
			cageWall1x1Cost = Config.Bind<int>("Iron Cost", "cageWall1x1Cost", 1, "Cost of iron for this building piece");
			cageWall2x2Cost = Config.Bind<int>("Iron Cost", "cageWall2x2Cost", 1, "Cost of iron for this building piece");
			ironGateCost = Config.Bind<int>("Iron Cost", "ironGateCost", 1, "Cost of iron for this building piece");
			
			//Cost Black Marble
			blackMarble1x1Cost = Config.Bind<int>("Black marble Cost", "blackMarble1x1Cost", 1, "Cost of black marble for this building piece");
			blackMarble2x1x1Cost = Config.Bind<int>("Black marble Cost", "blackMarble2x1x1Cost", 1, "Cost of black marble for this building piece");
			blackMarble2x2x2Cost = Config.Bind<int>("Black marble Cost", "blackMarble2x2x2Cost", 1, "Cost of black marble for this building piece");
			blackMarbleFloorCost = Config.Bind<int>("Black marble Cost", "blackMarbleFloorCost", 1, "Cost of black marble for this building piece");
			blackMarbleFloorTriangleCost = Config.Bind<int>("Black marble Cost", "blackMarbleFloorTriangleCost", 1, "Cost of black marble for this building piece");
			blackMarbleStairCost = Config.Bind<int>("Black marble Cost", "blackMarbleStairCost", 1, "Cost of black marble for this building piece");
			blackMarbleTipCost = Config.Bind<int>("Black marble Cost", "blackMarbleTipCost", 1, "Cost of black marble for this building piece");
			blackMarbleBase1 = Config.Bind<int>("Black marble Cost", "blackMarbleBase1", 1, "Cost of black marble for this building piece");
			blackMarbleBasecorner = Config.Bind<int>("Black marble Cost", "blackMarbleBasecorner", 1, "Cost of black marble for this building piece");
			blackMarbleOut1 = Config.Bind<int>("Black marble Cost", "blackMarbleOut1", 1, "Cost of black marble for this building piece");
			blackMarbleOutCorner = Config.Bind<int>("Black marble Cost", "blackMarbleOutCorner", 1, "Cost of black marble for this building piece");
			blackMarbleArchCost = Config.Bind<int>("Black marble Cost", "blackMarbleArchCost", 1, "Cost of black marble for this building piece");
			blackMarbleColumn1Cost = Config.Bind<int>("Black marble Cost", "blackMarbleColumn1Cost", 1, "Cost of black marble for this building piece");
			blackMarbleColumn2Cost = Config.Bind<int>("Black marble Cost", "blackMarbleColumn2Cost", 1, "Cost of black marble for this building piece");
			
			//Cost Grausten
			graustenCost = Config.Bind<int>("Grausten Cost", "graustenCost", 1, "Cost of Grausten for this building piece");
			// The grausten piece costs go into the "Grausten Cost" section, one key per piece.
			pieceGraustenStoneLadderCost = Config.Bind<int>("Grausten Cost", "pieceGraustenStoneLadderCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenStoneStairCost = Config.Bind<int>("Grausten Cost", "pieceGraustenStoneStairCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenFloor1x1Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenFloor1x1Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenFloor2x2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenFloor2x2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenFloor4x4Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenFloor4x4Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarBaseSmallCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarBaseSmallCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarBaseMediumCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarBaseMediumCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarBaseTaperedCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarBaseTaperedCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarBaseTaperedInvertedCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarBaseTaperedInvertedCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarBeamSmallCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarBeamSmallCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarBeamMediumCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarBeamMediumCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarArchSmallCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarArchSmallCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenPillarArchCost = Config.Bind<int>("Grausten Cost", "pieceGraustenPillarArchCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWallArchCost = Config.Bind<int>("Grausten Cost", "pieceGraustenWallArchCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWallArchInvertedCost = Config.Bind<int>("Grausten Cost", "pieceGraustenWallArchInvertedCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWall1x2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenWall1x2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWall2x2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenWall2x2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWall4x2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenWall4x2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWindow2x2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenWindow2x2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenWindow4x2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenWindow4x2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenRoof45Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenRoof45Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenRoof45CornerCost = Config.Bind<int>("Grausten Cost", "pieceGraustenRoof45CornerCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenRoof45Corner2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenRoof45Corner2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenRoof45ArchCost = Config.Bind<int>("Grausten Cost", "pieceGraustenRoof45ArchCost", 1, "Cost of Grausten for this building piece");
			pieceGraustenRoof45ArchCorner2Cost = Config.Bind<int>("Grausten Cost", "pieceGraustenRoof45ArchCorner2Cost", 1, "Cost of Grausten for this building piece");
			pieceGraustenRoof45ArchCornerCost = Config.Bind<int>("Grausten Cost", "pieceGraustenRoof45ArchCornerCost", 1, "Cost of Grausten for this building piece");
			

			// PatchAll applies the patches this assembly declares through HarmonyPatch attributes,
			// including the nested patch classes below. It is called last so every static entry is
			// set first.
			harmony.PatchAll();
		}

		// Ore drop patch
		[HarmonyPatch(typeof(DropOnDestroyed), nameof(DropOnDestroyed.OnDestroyed))]
		private static class DropOnDestroyed_OnDestroyed_Patch
		{
			/// <summary>
			/// Runs before the original, so any GetDropList call made while OnDestroyed runs can
			/// see the destroyed object's name. It also writes that name to the Unity log on every
			/// destruction.
			/// </summary>
			private static void Prefix(ref DropOnDestroyed __instance)
			{
				dropTableObject = __instance.gameObject.name;
				UnityEngine.Debug.Log(dropTableObject);
			}
			/// <summary>
			/// Clears the name after the original returns, so a GetDropList call made outside a
			/// destruction does not match a stale name.
			/// </summary>
			private static void Postfix(ref DropOnDestroyed __instance)
			{
				dropTableObject = "";
			}
		}

		/// <summary>
		/// The empty Type array selects the parameterless GetDropList overload.
		/// </summary>
		[HarmonyPatch(typeof(DropTable), nameof(DropTable.GetDropList), new Type[] { })]
		private static class DropTable_GetDropList_Patch
		{
			// __result is the list the caller receives, so the entries added or removed here
			// change the actual drops.
			private static void Postfix(ref List<GameObject> __result)
			{
				if(!enableDropsPatch.Value){
					return;
				}
				// Because && binds tighter than ||, this applies when MineRock appears anywhere in
				// the stack trace, or when DropOnDestroyed appears and the recorded name contains
				// "Rock". Contains is a substring test, so any frame whose text contains MineRock,
				// such as a longer type name starting with it, also counts. The full stack trace
				// is built as a string on every call.
				if (!(Environment.StackTrace.Contains(nameof(MineRock)) || Environment.StackTrace.Contains(nameof(DropOnDestroyed)) && dropTableObject.Contains("Rock")))
					return;
				
				// Groups the dropped objects by name; each list keeps the references in the order
				// they appear in __result, so its length is how many of that item dropped.
				var dict = new Dictionary<string, List<GameObject>>();
				foreach (var go in __result)
				{
					// Null entries are neither counted nor removed; they stay in __result.
					if (go == null)
						continue;
					if (!dict.ContainsKey(go.name))
						dict.Add(go.name, new List<GameObject>());
					dict[go.name].Add(go);
				}

				// The loop runs over the dictionary, not __result, so adding to or removing from
				// __result does not disturb the enumeration.
				foreach (var kvp in dict)
				{
					// Names that are neither "Stone" nor end in "Ore" keep their count, so neither
					// resize branch below changes them.
					int count = kvp.Value.Count;
					// Worked example: 3 "Stone" drops × 1.0 = 3 leaves the count unchanged, while
					// 2 drops of an item ending in "Ore" × 2.0 = 4.
					if(kvp.Key == "Stone")
						count = Mathf.RoundToInt(count * stoneDropMult.Value);
					else if(kvp.Key.EndsWith("Ore"))
						count = Mathf.RoundToInt(count * oreDropMult.Value);

					// Growing appends copies of the group's first reference; going from 2 to 4
					// adds two more references to the end of __result.
					if (kvp.Value.Count < count)
					{
						for (int i = kvp.Value.Count; i < count; i++)
						{
							__result.Add(kvp.Value[0]);
						}
					}
					else if( count < kvp.Value.Count)
					{
						// Shrinking removes one reference per step. With 3 drops and a multiplier
						// of 0.5, RoundToInt(1.5) gives 2, so one entry is removed; a multiplier
						// of 0 removes every entry of that name. Remove takes the first equal
						// reference in __result, so the total still falls by exactly one each
						// step.
						for (int i = count; i < kvp.Value.Count; i++)
						{
							__result.Remove(kvp.Value[i]);
						}
					}
				}
			}
		}

		// No food decay patch
		[HarmonyPatch(typeof(Player), nameof(Player.GetTotalFoodValue))]
		class Player_Patch
		{
			/// <summary>
			/// Runs before every GetTotalFoodValue call and writes each eaten food's health,
			/// stamina and eitr back to the item's full shared values, so totals are always
			/// computed from undiminished food. No config flag guards this patch.
			/// </summary>
			static void Prefix(Player __instance)
			{
				// The food entries from GetFoods are changed in place; nothing is added to or
				// removed from the list.
				foreach (var food in __instance.GetFoods())
				{
					food.m_health = food.m_item.m_shared.m_food;
					food.m_stamina = food.m_item.m_shared.m_foodStamina;
					food.m_eitr = food.m_item.m_shared.m_foodEitr;
				}
			}
		}
		
		
	}
}
