// The example: plays the part of the BepInEx loader and of the game (valheim.exe), which can't be had
// here, with the real plugin and the stand-ins of stubs/. Each of the plugin's changes runs once,
// printing what the game had before the plugin's patch and what it has after.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// As the loader: the plugin is made on a GameObject, and its own Awake binds the settings and
// applies its patches.
new GameObject("BepInEx_Manager").AddComponent<RomeTweeksMod.RomeTweeksMod>();
Console.WriteLine("Settings: " + Path.Combine("BepInEx", "config", "cyretec.RomeTweeksMod.cfg"));

// As the game, from here on.
Console.WriteLine("\nSmelters (max fuel, max ore, fuel per product, seconds per product): prefab -> after Awake");
foreach (string kind in new[] { "$piece_charcoalkiln", "$piece_smelter", "$piece_windmill", "$piece_blastfurnace", "$piece_eitrrefinery" })
{
	GameObject prefab = new GameObject(kind);
	prefab.SetActive(false);
	Smelter smelter = prefab.AddComponent<Smelter>();
	smelter.m_name = kind;
	string before = Production(smelter);
	prefab.SetActive(true);
	Console.WriteLine($"  {kind}: {before} -> {Production(smelter)}");
}

Console.WriteLine("\nBuilding pieces (first resource amount): prefab -> after ObjectDB Awake");
Dictionary<string, Piece> pieces = new Dictionary<string, Piece>();
foreach (var (name, cost) in new[] { ("stone_wall_4x2", 6), ("iron_grate", 2), ("blackmarble_1x1", 4), ("Piece_grausten_floor_2x2", 5), ("piece_grausten_roof_45", 3), ("wood_wall_roof", 2) })
{
	GameObject prefab = new GameObject(name);
	prefab.SetActive(false);
	pieces[name] = prefab.AddComponent<Piece>();
	pieces[name].m_resources = new[] { new Piece.Requirement { m_amount = cost } };
}
Dictionary<string, int> costs = pieces.ToDictionary(p => p.Key, p => p.Value.m_resources[0].m_amount);
new GameObject("_GameMain").AddComponent<ObjectDB>();
foreach (var piece in pieces)
	Console.WriteLine($"  {piece.Key}: {costs[piece.Key]} -> {piece.Value.m_resources[0].m_amount}");

Console.WriteLine("\nDrops (items by name)");
GameObject copper = new GameObject("CopperOre"), stone = new GameObject("Stone"), resin = new GameObject("Resin");
Console.WriteLine("  drop table: " + Count(DropTable().m_drops));
MineRock rock = new GameObject("rock4_copper").AddComponent<MineRock>();
rock.m_dropItems = DropTable();
Console.WriteLine("  rock4_copper mined: " + Count(rock.Mine()));
foreach (string name in new[] { "Rock_destructible", "Beech_Stub" })
{
	var destroyed = new GameObject(name).AddComponent<DropOnDestroyed>();
	destroyed.m_dropWhenDestroyed = DropTable();
	destroyed.OnDestroyed();
	Console.WriteLine($"  {name} destroyed: " + Count(destroyed.m_dropped));
}

Console.WriteLine("\nSkills: before death -> after death");
Skills skills = new GameObject("Player").AddComponent<Skills>();
skills.m_skills["Pickaxes"] = 40f;
skills.m_skills["Swords"] = 25f;
Dictionary<string, float> levels = new Dictionary<string, float>(skills.m_skills);
skills.LowerAllSkills(0.05f);
foreach (var skill in skills.m_skills)
	Console.WriteLine($"  {skill.Key}: {levels[skill.Key]} -> {skill.Value}");

Console.WriteLine("\nFood (health, stamina, eitr)");
Player player = new GameObject("Player").AddComponent<Player>();
ItemDrop.ItemData mead = new ItemDrop.ItemData();
mead.m_shared.m_food = 50f;
mead.m_shared.m_foodStamina = 30f;
mead.m_shared.m_foodEitr = 10f;
player.GetFoods().Add(new Player.Food { m_item = mead, m_health = 12f, m_stamina = 7f, m_eitr = 2f });
Console.WriteLine($"  base {player.m_baseHP}, {player.m_baseStamina}, 0; one food decayed to 12, 7, 2 of 50, 30, 10");
player.GetTotalFoodValue(out float hp, out float stamina, out float eitr);
Console.WriteLine($"  food total: {hp}, {stamina}, {eitr}");

DropTable DropTable() => new DropTable { m_drops = { copper, copper, copper, stone, stone, stone, resin } };

static string Count(List<GameObject> drops) => string.Join(", ", drops.GroupBy(d => d.name).Select(g => $"{g.Key} {g.Count()}"));

static string Production(Smelter smelter) => $"{smelter.m_maxFuel}, {smelter.m_maxOre}, {smelter.m_fuelPerProduct}, {smelter.m_secPerProduct}";
