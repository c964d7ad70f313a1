// Stand-in for UnityEngine.Object: names, null once destroyed, Destroy at the end of the frame, Instantiate by copying, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		string objectName;
		int id = ++lastId;
		internal bool destroyed;

		/// <summary>
		/// The name stays readable after Destroy here, whereas Unity throws a
		/// MissingReferenceException when the name of a destroyed object is read.
		/// </summary>
		public virtual string name
		{
			get => objectName;
			set => objectName = value;
		}

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && Dead(this);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal Object CloneAsset()
		{
			var copy = GetType().GetConstructor(new[] { GetType() }) is { } copier ? (Object)copier.Invoke(new object[] { this }) : (Object)MemberwiseClone();
			copy.id = ++lastId;
			copy.destroyed = false;
			copy.name = name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj, float t = 0f) => EngineWorld.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => EngineWorld.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => EngineWorld.Clone(original, null, false);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate<Object>(original, position, rotation, null);
		public static T Instantiate<T>(T original) where T : Object => (T)EngineWorld.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineWorld.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineWorld.Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var copy = (T)EngineWorld.Clone(original, parent, false, true, position, rotation);
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			if (typeof(GameObject).IsAssignableFrom(typeof(T)))
				return EngineWorld.SceneObjects().Where(g => g.activeInHierarchy).Cast<T>().ToArray();
			return EngineWorld.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => c is T && (c is not Behaviour b || b.enabled)).Cast<T>().ToArray();
		}
	}
}
