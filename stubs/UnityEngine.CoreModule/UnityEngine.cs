// Stand-in for the Unity engine (UnityEngine.CoreModule): the engine is not rebuilt here, only the
// members that the plugin, the example and the tests call. As the engine does, it keeps every object
// made, and runs a component's Awake once, when the component is on an active GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<Object> s_objects = new List<Object>();

		public string name { get; set; }

		protected Object()
		{
			s_objects.Add(this);
		}
	}

	public class GameObject : Object
	{
		private readonly List<Component> m_components = new List<Component>();
		private bool m_active = true;

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			m_components.Add(component);
			if(m_active)component.Wake();
			return component;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			m_active = value;
			if(!m_active)return;
			foreach (Component component in m_components.ToList())
				component.Wake();
		}
	}

	public class Component : Object
	{
		private bool m_awake;

		public GameObject gameObject { get; internal set; }

		internal void Wake()
		{
			if(m_awake)return;
			m_awake = true;
			MethodInfo awake = GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if(awake != null)
				awake.Invoke(this, null);
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.s_objects.Where(type.IsInstanceOfType).ToArray();
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
}
