// Stand-in for UnityEngine.Component: something that lives on a GameObject; lookups go through its GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go = EngineWorld.constructing;

		/// <summary>
		/// Returns the object even after this component is destroyed, unlike Unity, which throws
		/// MissingReferenceException.
		/// </summary>
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag
		{
			get => go.tag;
			set => go.tag = value;
		}

		public override string name
		{
			get => go.name;
			set => go.name = value;
		}

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}
}
