// The player: the host's program start. Runs the startup methods and the first scene, feeds the input script, prints the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			string scene = "scnLogo", inputFile = null;
			float seconds = -1f;
			bool print = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--scene": scene = args[++i]; break;
					case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
					case "--input": inputFile = args[++i]; break;
					case "--open": FileDialogAnswers.openPath = args[++i]; break;
					case "--save": FileDialogAnswers.savePath = args[++i]; break;
					case "--print": print = true; break;
				}
			}
			if (inputFile != null) EngineWorld.beforeUpdate = InputScript(File.ReadAllLines(inputFile));
			EngineWorld.sceneBuilt = go => typeof(SceneSetup).GetMethod(go.name, BindingFlags.Static | BindingFlags.Public)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods(scene);
			while (!Application.quitRequested && (seconds < 0f || Time.unscaledTime < seconds - 1e-4f))
				EngineWorld.Step();
			EngineWorld.Quit();
			if (print) PrintScene();
			return 0;
		}

		static Action InputScript(string[] lines)
		{
			var actions = new List<(float time, string[] words)>();
			foreach (string line in lines)
			{
				string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length >= 2 && !line.TrimStart().StartsWith("#"))
					actions.Add((float.Parse(words[0], CultureInfo.InvariantCulture), words.Skip(1).ToArray()));
			}
			actions = actions.OrderBy(a => a.time).ToList();
			if (actions.Any(a => a.words[0] == "axis"))
				Input.joystickNames = new[] { "Joy-Con (L)", "Joy-Con (R)" };
			int next = 0;
			KeyCode? releaseClick = null;
			(KeyCode button, Vector3 from, Vector3 to, float start, float seconds)? drag = null;
			return () =>
			{
				if (releaseClick != null) Input.Release(releaseClick.Value);
				releaseClick = null;
				if (drag != null)
				{
					var (button, from, to, start, length) = drag.Value;
					float done = length > 0f ? (Time.unscaledTime - start) / length : 1f;
					if (Input.mousePosition == to) { Input.Release(button); drag = null; }
					else Input.mousePosition = done >= 1f ? to : Vector3.Lerp(from, to, done);
				}
				for (; next < actions.Count && actions[next].time <= Time.unscaledTime + 1e-4f; next++)
				{
					string verb = actions[next].words[0], rest = actions[next].words.Length > 1 ? actions[next].words[1] : "";
					switch (verb)
					{
						case "down": Input.Press(Enum.Parse<KeyCode>(rest, true)); break;
						case "up": Input.Release(Enum.Parse<KeyCode>(rest, true)); break;
						case "type": Input.inputString += rest; break;
						case "click":
						case "rclick":
							string[] xy = rest.Split(' ');
							if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
								Input.mousePosition = new Vector3(x, y, 0f);
							else
							{
								Input.clickedObject = GameObject.Find(rest);
								if (Input.clickedObject == null) { Console.WriteLine("[Error] click: no active object " + rest); break; }
							}
							releaseClick = verb == "click" ? KeyCode.Mouse0 : KeyCode.Mouse1;
							Input.Press(releaseClick.Value);
							break;
						case "drag":
						case "rdrag":
							// From x y to x y, or from an object's centre by dx dy, over the given seconds.
							string[] d = rest.Split(' ');
							float[] n = d.Skip(d.Length == 5 && d.All(IsNumber) ? 0 : d.Length - 3).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
							if (n.Length == 3)
							{
								GameObject go = GameObject.Find(string.Join(" ", d.Take(d.Length - 3)));
								if (go == null) { Console.WriteLine("[Error] drag: no active object " + rest); break; }
								Input.clickedObject = go;
								Vector3 centre = Centre(go);
								n = new[] { centre.x, centre.y, centre.x + n[0], centre.y + n[1], n[2] };
							}
							KeyCode held = verb == "drag" ? KeyCode.Mouse0 : KeyCode.Mouse1;
							Input.mousePosition = new Vector3(n[0], n[1], 0f);
							Input.Press(held);
							drag = (held, Input.mousePosition, new Vector3(n[2], n[3], 0f), Time.unscaledTime, n[4]);
							break;
						case "touch":
							string[] t = rest.Split(' ');
							Input.Touch(new Vector2(float.Parse(t[0], CultureInfo.InvariantCulture), float.Parse(t[1], CultureInfo.InvariantCulture)), Enum.Parse<TouchPhase>(t[2], true));
							break;
						case "axis":
							string[] a = rest.Split(' ');
							Input.axes[a[0]] = float.Parse(a[1], CultureInfo.InvariantCulture);
							break;
						default: Console.WriteLine("[Error] input: unknown action " + verb); break;
					}
				}
			};
		}

		static bool IsNumber(string word) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

		// The middle of the object's rectangle in the world, or its position.
		static Vector3 Centre(GameObject go) => go.transform is RectTransform rect ? rect.TransformPoint(rect.rect.center) : go.transform.position;

		static void PrintScene()
		{
			foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
				Print(root.transform, root.name);
		}

		static void Print(Transform t, string path)
		{
			if (!t.gameObject.activeSelf) return;
			Vector3 p = t.position;
			string line = FormattableString.Invariant($"{path} ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})");
			Vector3 r = t.eulerAngles, s = t.localScale;
			if (r != Vector3.zero) line += FormattableString.Invariant($" rot=({r.x:0.#}, {r.y:0.#}, {r.z:0.#})");
			if (s != Vector3.one) line += FormattableString.Invariant($" scale=({s.x:0.###}, {s.y:0.###}, {s.z:0.###})");
			if (t is RectTransform rt && rt.sizeDelta != new Vector2(100f, 100f)) line += FormattableString.Invariant($" sizeDelta=({rt.sizeDelta.x:0.##}, {rt.sizeDelta.y:0.##})");
			foreach (Component c in t.GetComponents<Component>())
				if (Read(c, "enabled") is not false)
					line += Shows(c);
				else if (c is Renderer)
					line += " hidden";
			Console.WriteLine(line);
			foreach (Transform child in t)
				Print(child, path + "/" + child.name);
		}

		static string Shows(Component c)
		{
			string s = "";
			if (Read(c, "text") is string text && text != "") s += " text=\"" + text.Replace("\n", "\\n") + "\"";
			if (Read(c, "color") is Color color && color != Color.white && color != default) s += " color=" + color;
			if (Read(c, "sprite") is Object sprite && sprite != null) s += " sprite=" + sprite.name;
			if (c is tk2dBaseSprite tk && tk.CurrentSprite.name != "") s += " tk2d=" + tk.CurrentSprite.name;
			if (Read(c, "fillAmount") is float fill && fill != 1f) s += FormattableString.Invariant($" fill={fill:0.###}");
			if (c is Camera cam) s += FormattableString.Invariant($" size={cam.orthographicSize:0.##}") + (cam.backgroundColor != new Color(0.19f, 0.3f, 0.47f, 0f) ? " bg=" + cam.backgroundColor : "");
			if (c is scrStutter { shownTime: not double.NaN } stutter) s += FormattableString.Invariant($" stutter={stutter.shownTime:0.###}");
			if (c is RDLevelEditor.CustomAnimation { currentClip: not null } anim) s += " anim=" + anim.data.name + ":" + anim.currentClip.name;
			if (c is MeshFilter { mesh.vertices.Length: 4 } quad)
			{
				quad.mesh.RecalculateBounds();
				Bounds bounds = quad.mesh.bounds;
				Vector3 min = bounds.center - bounds.extents, max = bounds.center + bounds.extents;
				s += FormattableString.Invariant($" quad=({min.x:0.##}, {min.y:0.##})-({max.x:0.##}, {max.y:0.##})");
			}
			if (c is Renderer { sortingLayerName: not "Default" } layered) s += " layer=" + layered.sortingLayerName;
			if (c is Renderer renderer && renderer.sortingOrder != 0) s += " order=" + renderer.sortingOrder;
			if (c is Renderer { sharedMaterial: Material m })
			{
				if (m.mainTextureScale != Vector2.one || m.mainTextureOffset != Vector2.zero)
					s += FormattableString.Invariant($" uv=({m.mainTextureScale.x:0.###}, {m.mainTextureScale.y:0.###})+({m.mainTextureOffset.x:0.###}, {m.mainTextureOffset.y:0.###})");
				s += Values(m);
			}
			Type type = c.GetType();
			if (c is Behaviour && (type.Namespace is "UnityStandardAssets.ImageEffects" or "Kino" || type.Name.StartsWith("CameraFilterPack_") || ImageEffects.Contains(type.Name)))
				s += " " + type.Name + string.Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.GetValue(c) switch
				{
					float value when value != 0f => FormattableString.Invariant($" {f.Name}={value:0.####}"),
					true => " " + f.Name,
					_ => ""
				}));
			return s;
		}

		static readonly string[] ImageEffects = { "RDImageEffectTile", "RDHueShift", "RDHueShiftDupe", "RadialBlurDupe", "ChromaAberrationDupe", "VideoBloom", "DetonatorHeatwave" };

		static string Values(Material m)
		{
			var ids = (Dictionary<string, int>)typeof(Shader).GetField("ids", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			var values = (Dictionary<int, object>)typeof(Material).GetField("values", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
			string s = "";
			foreach (var (id, v) in values)
			{
				string name = ids.FirstOrDefault(e => e.Value == id).Key;
				if (name is "_SegmentCount" or "_Premultiply" || v is Vector4 corner && Mathf.Abs(corner.x) == 0.5f && Mathf.Abs(corner.y) == 0.5f)
					continue;
				if (v is float f) s += FormattableString.Invariant($" {name}={f:0.###}");
				else if (v is Color col && col != Color.white) s += $" {name}={col}";
				else if (v is Vector4 vec && (vec.x, vec.y, vec.z, vec.w) != (0f, 0f, 0f, 0f)) s += FormattableString.Invariant($" {name}=({vec.x:0.##}, {vec.y:0.##}, {vec.z:0.##}, {vec.w:0.##})");
			}
			return s;
		}

		static object Read(object o, string member)
		{
			try
			{
				Type t = o.GetType();
				PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(o);
				return t.GetField(member, BindingFlags.Instance | BindingFlags.Public)?.GetValue(o);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
