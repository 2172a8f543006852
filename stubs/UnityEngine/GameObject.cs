// Stand-in for Unity's GameObject (UnityEngine): a named scene object holding a transform and components.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public readonly Transform transform;
		bool isActive = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform(this);
		}

		public bool activeSelf
		{
			get { return isActive; }
		}

		public void SetActive(bool value)
		{
			isActive = value;
		}

		/// <summary>
		/// Creates the component on this object, registers it with the live behaviours the host
		/// updates, and calls its Awake (an exception in Awake is logged, as Unity does).
		/// </summary>
		public T AddComponent<T>() where T : MonoBehaviour
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			component.transform = transform;
			MonoBehaviour.liveBehaviours.Add(component);

			MethodInfo awake = FindMessage(typeof(T), "Awake");
			if (awake != null)
			{
				try
				{
					awake.Invoke(component, null);
				}
				catch (TargetInvocationException e)
				{
					Exception inner = e.InnerException ?? e;
					Debug.LogError(typeof(T).Name + ".Awake failed: " + inner.GetType().Name + ": " + inner.Message);
				}
			}
			return component;
		}

		/// <summary>
		/// A parameterless instance method with that name declared on the type or a base class below
		/// MonoBehaviour, public or not (Unity's message lookup); null when there is none.
		/// </summary>
		public static MethodInfo FindMessage(Type type, string messageName)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(messageName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					return method;
				}
			}
			return null;
		}
	}
}
