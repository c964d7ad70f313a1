// Stand-in host (not a Unity type): the one world the engine stand-in runs: objects, clock, frames, messages, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class FileDialogAnswers
	{
		public static string openPath, savePath;
	}

	public static class EngineWorld
	{
		public const float step = 1f / 60f;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float repeat;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, double time)> doomed = new List<(Object, double)>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int building;
		internal static GameObject constructing;
		internal static string sceneName = "", pendingScene;

		// Called at the start of each frame, before Update: the player feeds its input script here.
		public static Action beforeUpdate;
		// Called when a scene's object and its blanks are made, before Awake: the player's SceneSetup.
		public static Action<GameObject> sceneBuilt;

		public static int frame => Time.frameCount;

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			doomed.Clear();
			invocations.Clear();
			building = 0;
			sceneName = "";
			pendingScene = null;
			beforeUpdate = null;
			sceneBuilt = null;
			Time.Reset();
			Random.Reset();
			Application.quitRequested = false;
			Application.ClearLogHandlers();
			Input.Reset();
			FileDialogAnswers.openPath = FileDialogAnswers.savePath = null;
		}

		public static void RunStartupMethods(string firstScene)
		{
			Screen.Restore();
			var found = GameTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())).Where(p => p.a != null).ToList();
			foreach (var (m, a) in found.Where(p => p.a.loadType != RuntimeInitializeLoadType.AfterSceneLoad))
				Guard(() => m.Invoke(null, null));
			LoadScene(firstScene);
			foreach (var (m, a) in found.Where(p => p.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad))
				Guard(() => m.Invoke(null, null));
		}

		public static void RunFor(float seconds)
		{
			double end = Time.unscaledClock + seconds - 1e-6;
			while (Time.unscaledClock < end && !Application.quitRequested)
				Step();
		}

		public static void Step()
		{
			// Every frame lasts exactly step, scaled by timeScale, whatever real time passes,
			// unlike Unity, whose deltaTime follows the measured time of each frame.
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			if (Time.frameCount > 0)
			{
				Time.clock += Time.deltaTime;
				Time.unscaledClock += step;
			}
			Time.frameCount++;
			Guard(beforeUpdate);
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (mb.live && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			// Only Start, Update and LateUpdate are sent in a frame; unlike Unity, FixedUpdate is
			// never called.
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (mb.live && mb.started)
					Send(mb, "Update");
			RunInvocations();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (mb.live && mb.started)
					Send(mb, "LateUpdate");
			RunCoroutines(true);
			foreach (var d in doomed.Where(d => d.time <= Time.clock + 1e-6).ToList())
			{
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene != null)
				LoadScene(pendingScene);
			Input.EndFrame();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (mb.live)
					Send(mb, "OnApplicationQuit");
		}

		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject root in objects.Where(g => !g.isAsset && g.transform.parent == null && !g.keep).ToList())
				DestroyNow(root);
			sceneName = name;
			Time.levelStart = Time.clock;
			// Unlike Unity, which loads a saved scene by name, a scene here is a non-abstract
			// MonoBehaviour type with that name, added to one new object of the same name; with no
			// such type, the old scene has still been torn down and only a log line is written.
			Type type = GameTypes().FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
			if (type == null)
			{
				Console.WriteLine("[Log] no scene type " + name);
				return;
			}
			var go = new GameObject(name);
			building++;
			try
			{
				Guard(() => Fill(AddComponent(go, type), go, false, 0));
				Guard(() => sceneBuilt?.Invoke(go));
			}
			finally
			{
				building--;
			}
			Refresh(go);
		}

		// Gives a loaded asset (ScriptableObject or prefab) the blank placeholders a saved asset would have.
		public static void Blanks(Object asset)
		{
			building++;
			try
			{
				if (asset is GameObject go)
					foreach (GameObject g in go.Tree(true).ToList())
					{
						g.isAsset = true;
						foreach (Component c in g.components.ToList())
							Fill(c, g, true, 0);
					}
				else
					Fill(asset, null, true, 0);
			}
			finally
			{
				building--;
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isAsset).ToList();

		internal static bool Matches(GameObject go, string path)
		{
			string[] parts = path.Split('/');
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (parts[i] == "" && i == 0) return t == null;
				if (t == null || t.name != parts[i]) return false;
				t = t.parent;
			}
			return true;
		}

		static List<Type> gameTypes;

		static IEnumerable<Type> GameTypes()
		{
			if (gameTypes != null) return gameTypes;
			foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				try
				{
					AssemblyName n = AssemblyName.GetAssemblyName(file);
					if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == n.Name)) Assembly.Load(n);
				}
				catch (Exception)
				{
				}
			string engine = typeof(Object).Assembly.GetName().Name;
			return gameTypes = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == engine)).SelectMany(a =>
			{
				try
				{
					return a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					return e.Types.Where(t => t != null).ToArray();
				}
			}).ToList();
		}

		internal static void Register(GameObject go) => objects.Add(go);

		internal static Component CreateComponent(GameObject go, Type type)
		{
			GameObject before = constructing;
			constructing = go;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				constructing = before;
			}
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				Transform old = go.transform;
				if (type.IsInstanceOfType(old)) return old;
				var rt = (Transform)CreateComponent(go, type);
				go.components.Remove(rt);
				go.components[0] = rt;
				rt.CopyPlacement(old);
				Transform p = old.parentT;
				int index = old.GetSiblingIndex();
				old.Attach(null, -1);
				rt.Attach(p, index);
				foreach (Transform child in old.children.ToList())
					child.Attach(rt, -1);
				old.destroyed = true;
				return rt;
			}
			for (Type t = type; t != null; t = t.BaseType)
				foreach (CustomAttributeData a in CustomAttributeData.GetCustomAttributes(t).Where(a => a.AttributeType == typeof(RequireComponent)))
					foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
						if (arg.Value is Type need && go.GetComponent(need) == null)
							AddComponent(go, need);
			Component c = CreateComponent(go, type);
			if (c is MonoBehaviour mb) Refresh(mb);
			return c;
		}

		internal static void Refresh(GameObject go)
		{
			if (building > 0 || go.isAsset) return;
			foreach (GameObject g in go.Tree(true).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (building > 0 || mb.destroyed) return;
			GameObject go = mb.go;
			if (!mb.awoken && Running(go))
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			bool live = Running(go) && mb.enabled && !mb.destroyed;
			if (live && !mb.live)
			{
				mb.live = true;
				Send(mb, "OnEnable");
			}
			else if (!live && mb.live)
			{
				mb.live = false;
				Send(mb, "OnDisable");
				if (!Running(go)) StopCoroutines(mb, c => true);
			}
		}

		static bool Running(GameObject go) => !go.destroyed && !go.isAsset && go.activeInHierarchy;

		internal static MethodInfo FindMethod(Type type, string name, int args = -1)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && (args < 0 || m.GetParameters().Length == args));
			return methods[(type, name, args)] = found;
		}

		static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null) return;
			Guard(() =>
			{
				// Any message method that returns an IEnumerator starts a coroutine here; Unity
				// does this only for some messages such as Start, and does not run Awake or Update
				// as a coroutine.
				if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine, message);
			});
		}

		internal static object Unwrap(Func<object> call)
		{
			try
			{
				return call();
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		static void Guard(Action action)
		{
			try
			{
				action?.Invoke();
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		public static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string where = e.StackTrace?.Split('\n')[0].Trim();
			Console.WriteLine($"[Exception] {e.GetType().Name}: {e.Message}" + (where != null ? "\n  " + where : ""));
			Application.SendLog($"{e.GetType().Name}: {e.Message}", e.StackTrace ?? "", LogType.Exception);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!Running(mb.go))
			{
				Console.WriteLine($"[Error] Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
				return null;
			}
			var co = new Coroutine(mb, routine, method);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb && which(co))
					co.done = true;
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					co.done = true;
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				// A task yielded by a coroutine has a real frame's time to finish; the simulated frame waits for it.
				if (y is System.Threading.Tasks.Task task) task.Wait();
				co.waitFor = y;
				co.readyFrame = Time.frameCount + 1;
				co.readyTime = y is WaitForSeconds w ? Time.clock + w.seconds - 1e-6 : 0;
				break;
			}
			if (!co.done) return;
			coroutines.Remove(co);
			foreach (Coroutine waiting in coroutines.Where(c => c.waitFor == co).ToList())
				Advance(waiting);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed)
				{
					coroutines.Remove(co);
					continue;
				}
				bool ready = co.waitFor switch
				{
					WaitForEndOfFrame => endOfFrame,
					_ when endOfFrame => false,
					Coroutine inner => inner.done,
					WaitForSeconds => Time.clock >= co.readyTime && Time.frameCount >= co.readyFrame,
					_ => Time.frameCount >= co.readyFrame,
				};
				if (ready) Advance(co);
			}
		}

		internal static void Invoke(MonoBehaviour mb, string method, float time, float repeat) =>
			invocations.Add(new Invocation { owner = mb, method = method, time = Time.clock + time - 1e-6, repeat = repeat });

		internal static void CancelInvoke(MonoBehaviour mb, string method) =>
			invocations.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));

		internal static bool IsInvoking(MonoBehaviour mb, string method) => invocations.Any(i => i.owner == (object)mb && i.method == method);

		static void RunInvocations()
		{
			foreach (Invocation i in invocations.Where(i => i.time <= Time.clock).ToList())
			{
				if (!invocations.Contains(i)) continue;
				if (i.owner.destroyed || i.repeat <= 0f) invocations.Remove(i);
				else i.time += i.repeat;
				if (!i.owner.destroyed) Send(i.owner, i.method);
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is not null) doomed.Add((obj, Time.clock + t));
		}

		internal static void DestroyNow(Object obj)
		{
			// Destroying a Transform is silently ignored here, unlike Unity, which refuses it with
			// an error.
			if (obj is null || obj.destroyed || obj is Transform) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.Tree(true).ToList();
				List<MonoBehaviour> mbs = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
				foreach (MonoBehaviour mb in mbs)
					Disable(mb);
				foreach (MonoBehaviour mb in mbs)
					if (mb.awoken) Send(mb, "OnDestroy");
				go.transform.Attach(null, -1);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					objects.Remove(g);
					foreach (Component c in g.components)
						Kill(c);
				}
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
				Kill(c);
			}
			else
				obj.destroyed = true;
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.live) return;
			mb.live = false;
			Send(mb, "OnDisable");
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is not MonoBehaviour mb) return;
			behaviours.Remove(mb);
			StopCoroutines(mb, co => true);
			CancelInvoke(mb, null);
		}

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool place = false, Vector3 position = default, Quaternion rotation = default)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneAsset();
				Blanks(copy);
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			building++;
			try
			{
				root = CopyTree(src, map);
				foreach (var (from, to) in map.ToList())
					if (from is Component c && c is not Transform)
						CopyFields(c, (Component)to, map);
				root.name = src.name + "(Clone)";
				foreach (GameObject g in root.Tree(true).ToList())
					foreach (Component c in g.components.ToList())
						Fill(c, g, false, 1);
				if (parent != null) root.transform.SetParent(parent, worldPositionStays);
				if (place)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			}
			finally
			{
				building--;
			}
			Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { active = src.active, layer = src.layer, tag = src.tag };
			map[src] = go;
			if (src.transform is RectTransform srt)
				((RectTransform)AddComponent(go, typeof(RectTransform))).CopyRect(srt);
			go.transform.CopyPlacement(src.transform);
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Skip(1))
				map[c] = CreateComponent(go, c.GetType());
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, map).transform.Attach(go.transform, -1);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).on = b.on;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Members))
					if (!f.IsLiteral && (engine || Serialized(f) && Storable(f.FieldType)))
						f.SetValue(to, DeepCopy(f.GetValue(from), map, 0));
			}
		}

		static object DeepCopy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is Type || depth > 8) return v;
			if (map.TryGetValue(v, out object seen)) return seen;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(DeepCopy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object x in (IList)v)
					copy.Add(DeepCopy(x, map, depth + 1));
				return copy;
			}
			if (t.IsAbstract || t.Assembly != typeof(Object).Assembly && !PlainSerializable(t)) return v;
			object n = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = n;
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(Members))
					if (!f.IsLiteral) f.SetValue(n, DeepCopy(f.GetValue(v), map, depth + 1));
			return n;
		}

		static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

		static bool Storable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && Storable(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0])
			|| PlainSerializable(t);

		static bool PlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly
			&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Members & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null;

		static void Fill(object owner, GameObject host, bool asset, int depth)
		{
			if (owner == null || depth > 3) return;
			for (Type t = owner.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members))
				{
					if (!Serialized(f)) continue;
					object v = f.GetValue(owner);
					if (v == null)
					{
						v = Blank(f.FieldType, f.Name, host, asset || f.Name.Contains("prefab", StringComparison.OrdinalIgnoreCase), depth);
						if (v != null) f.SetValue(owner, v);
					}
					else if (v is not Object && PlainSerializable(v.GetType()))
						Fill(v, host, asset, depth + 1);
				}
		}

		static object Blank(Type t, string name, GameObject host, bool asset, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			// Unlike Unity, where an unassigned object reference field stays null, a null
			// GameObject or component field gets a fresh object named after the field, attached
			// under the host in a scene, or marked as an asset when filling an asset or a field
			// whose name contains "prefab".
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
				var go = new GameObject(name) { isAsset = asset };
				if (!asset && host != null) go.transform.Attach(host.transform, -1);
				if (t == typeof(GameObject)) return go;
				Component c = AddComponent(go, t);
				Fill(c, go, asset, depth + 1);
				return c;
			}
			// A null ScriptableObject field likewise gets a new instance here, where Unity leaves
			// it null.
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				so.name = name;
				Fill(so, null, true, depth + 1);
				return so;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsAbstract || t == typeof(Object) || t.GetConstructor(Members & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) == null) return null;
				var o = (Object)Activator.CreateInstance(t, true);
				o.name = name;
				return o;
			}
			if (!PlainSerializable(t)) return null;
			object p = Activator.CreateInstance(t, true);
			Fill(p, host, asset, depth + 1);
			return p;
		}
	}
}
