// Stand-in for the game's own classes (assembly_valheim): the game is not rebuilt here, only the
// classes that the plugin patches and reads, with the members that the plugin, the example and the
// tests call. Methods that the plugin patches, or whose frames it looks for on the call stack, are
// never inlined.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Smelter : MonoBehaviour
{
	public string m_name = "";
	public int m_maxOre = 10;
	public int m_maxFuel = 20;
	public int m_fuelPerProduct = 2;
	public float m_secPerProduct = 30f;

	private void Awake()
	{
		// The prefab's values are already in the fields when the engine wakes the component.
	}
}

public class ObjectDB : MonoBehaviour
{
	private void Awake()
	{
		// The item and recipe lists are loaded here in the game.
	}
}

public class Piece : MonoBehaviour
{
	public class Requirement
	{
		public int m_amount;
	}

	public Requirement[] m_resources = new Requirement[0];
}

public class Skills : MonoBehaviour
{
	public Dictionary<string, float> m_skills = new Dictionary<string, float>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LowerAllSkills(float factor)
	{
		foreach (string skill in new List<string>(m_skills.Keys))
			m_skills[skill] -= m_skills[skill] * factor;
	}
}

public class DropTable
{
	public List<GameObject> m_drops = new List<GameObject>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<GameObject> GetDropList()
	{
		return new List<GameObject>(m_drops);
	}
}

public class MineRock : MonoBehaviour
{
	public DropTable m_dropItems = new DropTable();

	/// <summary>
	/// The rock is mined out: returns what it drops.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<GameObject> Mine()
	{
		return m_dropItems.GetDropList();
	}
}

public class DropOnDestroyed : MonoBehaviour
{
	public DropTable m_dropWhenDestroyed = new DropTable();
	public List<GameObject> m_dropped = new List<GameObject>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDestroyed()
	{
		m_dropped = m_dropWhenDestroyed.GetDropList();
	}
}

public class ItemDrop : MonoBehaviour
{
	public class ItemData
	{
		public class SharedData
		{
			public float m_food;
			public float m_foodStamina;
			public float m_foodEitr;
		}

		public SharedData m_shared = new SharedData();
	}
}

public class Player : MonoBehaviour
{
	public class Food
	{
		public ItemDrop.ItemData m_item;
		public float m_health;
		public float m_stamina;
		public float m_eitr;
	}

	public float m_baseHP = 25f;
	public float m_baseStamina = 50f;
	private readonly List<Food> m_foods = new List<Food>();

	public List<Food> GetFoods()
	{
		return m_foods;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetTotalFoodValue(out float hp, out float stamina, out float eitr)
	{
		hp = m_baseHP;
		stamina = m_baseStamina;
		eitr = 0f;
		foreach (Food food in m_foods)
		{
			hp += food.m_health;
			stamina += food.m_stamina;
			eitr += food.m_eitr;
		}
	}
}
