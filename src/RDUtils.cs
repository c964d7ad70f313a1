/*
 * Static helpers used across the game: extension methods for strings, dictionaries, lists,
 * colours, transforms and rect transforms; number, colour and text conversions; component lookup
 * and creation; shaking; stereo pan for two players; and file and process utilities. Most are thin
 * wrappers. The ones with real logic are the text truncation, the colour unpacking, the pan
 * override and the retrying directory delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Audio;

public static class RDUtils
{
	public static bool IsNullOrEmpty(this string text)
	{
		return string.IsNullOrEmpty(text);
	}

	public static bool TryGetValueAs<TKey, TValue, TResult>(this Dictionary<TKey, TValue> dictionary, TKey key, out TResult result, TResult defaultValue = default)
	{
		// Succeeds only when the key exists and the stored value is already a TResult. A boxed int
		// 5 read as float fails and yields defaultValue, because type patterns apply no numeric
		// conversion.
		if (dictionary.TryGetValue(key, out TValue value) && value is TResult typed)
		{
			result = typed;
			return true;
		}
		result = defaultValue;
		return false;
	}

	public static void RDAdd<T>(this List<T> list, T item)
	{
		// Skips null items and items already present; Contains scans the whole list each time.
		if (item != null && !list.Contains(item))
		{
			list.Add(item);
		}
	}

	public static T Done<T>(this T tween) where T : DG.Tweening.Tween
	{
		// Returns the tween unchanged, so a call chain can end with it.
		return tween;
	}

	public static void SetNormalColor(this UnityEngine.UI.Button button, Color color)
	{
		// ColorBlock is a struct, so the modified copy must be assigned back or the change is
		// lost.
		UnityEngine.UI.ColorBlock colors = button.colors;
		colors.normalColor = color;
		button.colors = colors;
	}

	public static int Clamp(int value, int min, int max)
	{
		// Math.Clamp throws when min is greater than max.
		return Math.Clamp(value, min, max);
	}

	public static float Clamp01(float value)
	{
		return Mathf.Clamp01(value);
	}

	public static bool WithinSmallMargin(float a, float b)
	{
		// Strict test: 1 and 1.0005 match, while 1 and 1.01 do not.
		return Math.Abs(a - b) < 0.001f;
	}

	public static float PitchSemitonesToPercent(float semitones)
	{
		// Returns a frequency ratio: 12 semitones give 2, -12 give 0.5, and 0 gives 1.
		return Mathf.Pow(2f, semitones / 12f);
	}

	public static T ParseEnum<T>(string text, T defaultValue) where T : struct
	{
		// Enum.TryParse here is case-sensitive and also accepts numeric text; on failure the
		// result is defaultValue.
		return Enum.TryParse(text, out T value) ? value : defaultValue;
	}

	public static T[] GetValues<T>() where T : Enum
	{
		return (T[])Enum.GetValues(typeof(T));
	}

	public static IEnumerable<KeyValuePair<TKey, TValue>> Filter<TKey, TValue>(Dictionary<TKey, TValue> dict, Func<KeyValuePair<TKey, TValue>, bool> predicate)
	{
		return dict.Where(predicate);
	}

	public static string ExcludeSquareBracketed(string text)
	{
		// Removes each bracketed run, without nesting: "a[b]c" gives "ac", "a[b[c]d]" gives "ad]",
		// and an unclosed [ stays.
		return Regex.Replace(text, @"\[[^\]]*\]", "");
	}

	public static string RemoveRichTextColorTags(string text)
	{
		// Drops opening color tags, with or without a value, and closing tags, but keeps the text
		// between them: "<color=#F00>Hi</color>" gives "Hi".
		return Regex.Replace(text, @"</?color(=[^>]*)?>", "");
	}

	public static string TrimAllSpaces(string text)
	{
		// Removes only the space character; tabs and other whitespace stay.
		return text.Replace(" ", "");
	}

	public static string TruncateAnyEncoding(string text, int maxBytes)
	{
		// Null, or text already within maxBytes, comes back as it is.
		if (text == null || Encoding.UTF8.GetByteCount(text) <= maxBytes)
		{
			return text;
		}
		int length = text.Length;
		// Shortens one char at a time until the UTF-8 size fits: "aé" with maxBytes 2 is 3 bytes
		// at full length and fits at length 1 as "a".
		while (length > 0 && Encoding.UTF8.GetByteCount(text.Substring(0, length)) > maxBytes)
		{
			length--;
		}
		// Drops a trailing high surrogate so that a surrogate pair is never cut in half.
		if (length > 0 && char.IsHighSurrogate(text[length - 1]))
		{
			length--;
		}
		return text.Substring(0, length);
	}

	public static bool HasAudioFileExtension(string filename)
	{
		// Lower-casing makes ".OGG" and ".ogg" both match, here and in the image check below.
		string extension = Path.GetExtension(filename).ToLowerInvariant();
		return extension == ".ogg" || extension == ".mp3" || extension == ".wav";
	}

	public static bool HasImageFileExtension(string filename)
	{
		string extension = Path.GetExtension(filename).ToLowerInvariant();
		return extension == ".png" || extension == ".jpg" || extension == ".jpeg";
	}

	public static Color ARGBToColor(uint argb)
	{
		// The top byte is alpha, then red, green and blue: 0xFF00FF00 gives opaque green. Each
		// byte cast keeps the low 8 bits of its shifted value.
		return new Color32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
	}

	public static Color ARGBToColor(RDPresetColors color)
	{
		// Reads the enum's underlying value as an ARGB number.
		return ARGBToColor((uint)color);
	}

	public static Color RGBAToColor(uint rgba)
	{
		// Red is the top byte and alpha the lowest: 0xFF0000FF gives opaque red.
		return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
	}

	public static Color WithBrightness(this Color color, float brightness, bool additive = false)
	{
		// Alpha is scaled only when additive is true: (1, 0.5, 0, 1) at brightness 0.5 gives (0.5,
		// 0.25, 0, 1).
		return new Color(color.r * brightness, color.g * brightness, color.b * brightness, additive ? color.a * brightness : color.a);
	}

	/// <summary>
	/// Moves the colour toward white: 0 leaves it as it is, 1 goes halfway.
	/// </summary>
	public static Color WithLightnessBoost(this Color color, float lightness)
	{
		// Color.Lerp clamps its factor to 0..1, so any lightness of 2 or more gives white with the
		// original alpha.
		return Color.Lerp(color, Color.white.WithAlpha(color.a), lightness * 0.5f);
	}

	public static bool WentDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		return component != null ? component : gameObject.AddComponent<T>();
	}

	public static T GetOrAddComponent<T>(this Component component) where T : Component
	{
		// Looks up and adds T on the component's GameObject, which is how AddThemeFX puts filters
		// on the camera's object.
		return component.gameObject.GetOrAddComponent<T>();
	}

	public static void DisableComponent<T>(Component component) where T : Behaviour
	{
		// Does nothing when the component has no T.
		T behaviour = component.GetComponent<T>();
		if (behaviour != null)
		{
			behaviour.enabled = false;
		}
	}

	public static GameObject Instantiate(GameObject prefab, Transform parent, string name)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab, parent);
		gameObject.name = name;
		return gameObject;
	}

	public static GameObject Instantiate(GameObject prefab, string name)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
		gameObject.name = name;
		return gameObject;
	}

	public static GameObject Instantiate(GameObject prefab, string name, bool flag)
	{
		return Instantiate(prefab, name);
	}

	public static T Create<T>(string name, bool flag, int room, string containerName) where T : Component
	{
		GameObject go = new GameObject(name);
		// When flag is true, a MeshRenderer and a tk2dSprite are added before T, so T is added to
		// an object that already has them.
		if (flag)
		{
			go.AddComponent<MeshRenderer>();
			go.AddComponent<tk2dSprite>();
		}
		// room indexes RDBase.Vfx.rooms, and an index out of range throws.
		RDRoom rdRoom = RDBase.Vfx.rooms[room];
		// Only the exact name "Background Container Camera" picks the camera container; any other
		// name picks the worldspace one. Passing false keeps the new object's local transform
		// unchanged.
		go.transform.SetParent(containerName == "Background Container Camera" ? rdRoom.backgroundContainerCamera : rdRoom.backgroundContainerWorldspace, false);
		return go.AddComponent<T>();
	}

	public static void MoveX(this Transform transform, float x)
	{
		// Positions are struct copies, so the copy is edited and assigned back; the other one-axis
		// setters here work the same way.
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public static void MoveXY(this Transform transform, float x, float y)
	{
		// Keeps the current z.
		transform.position = new Vector3(x, y, transform.position.z);
	}

	public static void MoveXY(this Transform transform, Vector2 position)
	{
		transform.MoveXY(position.x, position.y);
	}

	public static void LocalMoveX(this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void LocalMoveY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void LocalMoveZ(this Transform transform, float z)
	{
		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;
	}

	public static void LocalMoveXY(this Transform transform, float x, float y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	public static void TranslateX(Transform transform, float x)
	{
		// Adds to the local x rather than setting it.
		transform.localPosition += new Vector3(x, 0f, 0f);
	}

	public static void ScaleX(this Transform transform, float x)
	{
		Vector3 scale = transform.localScale;
		scale.x = x;
		transform.localScale = scale;
	}

	public static void ScaleY(this Transform transform, float y)
	{
		Vector3 scale = transform.localScale;
		scale.y = y;
		transform.localScale = scale;
	}

	public static void Rotate2D(this Component component, float angle, bool local = true)
	{
		Transform transform = component.transform;
		if (local)
		{
			// Sets only the z angle and keeps x and y; local chooses between local and world
			// angles.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
		}
		else
		{
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, angle);
		}
	}

	public static void AnchorPosX(this RectTransform rectTransform, float x)
	{
		// Replaces one axis of the anchored position and keeps the other; the size delta setters
		// below do the same.
		rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
	}

	public static void AnchorPosY(this RectTransform rectTransform, float y)
	{
		rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
	}

	public static void SizeDeltaX(RectTransform rectTransform, float x)
	{
		rectTransform.sizeDelta = new Vector2(x, rectTransform.sizeDelta.y);
	}

	public static void SizeDeltaY(RectTransform rectTransform, float y)
	{
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, y);
	}

	public static Vector2 RDFullNativeResolution(this Camera camera)
	{
		// orthographicSize is half the view height, so size 5 at aspect 16/9 gives about (17.78,
		// 10) world units.
		return new Vector2(2f * camera.orthographicSize * camera.aspect, 2f * camera.orthographicSize);
	}

	public static Vector3 CameraCenterWithZ(Camera camera, float z)
	{
		// Returns half the view width and half the view height, with the given z.
		return new Vector3(camera.orthographicSize * camera.aspect, camera.orthographicSize, z);
	}

	public static void Shake(Component target, int count = 3, int amount = 2)
	{
		// Adds a scrThingShake to the target when it has none; ShakeWithDuration and StopShake do
		// the same.
		target.GetOrAddComponent<scrThingShake>().activateThingJitter(count, amount);
	}

	public static void ShakeWithDuration(Component target, float duration, int amount)
	{
		target.GetOrAddComponent<scrThingShake>().activateThingJitter(duration, amount, amount);
	}

	public static void StopShake(Component target)
	{
		target.GetOrAddComponent<scrThingShake>().StopShake();
	}

	public static AudioMixerGroup GetMixerGroup(string name)
	{
		// Takes the first matching group; with no match, the index throws.
		return RDConstants.data.audioMixer.FindMatchingGroups(name)[0];
	}

	public static float OverridePanFor2P(Row row, float pan)
	{
		// Uses the row's current player.
		return OverridePanFor2P(row.GetCurrentPlayer(), pan);
	}

	/// <summary>
	/// In two-player mode a sound keeps its pan's size on its player's side: P1 right (GC.PanP1), P2 left (GC.PanP2).
	/// </summary>
	public static float OverridePanFor2P(RDPlayer player, float pan)
	{
		if (!GC.twoPlayerMode || player != RDPlayer.P1 && player != RDPlayer.P2)
		{
			return pan;
		}
		// Pan -0.4 becomes 0.4 for P1 and -0.4 for P2; in one-player mode, or for any other
		// player, pan is returned unchanged.
		return player == RDPlayer.P1 ? Math.Abs(pan) : -Math.Abs(pan);
	}

	public static bool IsInAccessibilityScope()
	{
		// True only while scnGame.instance is set.
		return scnGame.instance != null;
	}

	public static bool IsOBSActive()
	{
		// Any stops at the first name that has a running process.
		return new[] { "obs", "obs32", "obs64" }.Any(name => System.Diagnostics.Process.GetProcessesByName(name).Length > 0);
	}

	/// <summary>
	/// Shows the tutorial theme in room 0 with the notes in color and the background in secondColor.
	/// </summary>
	public static void ShowTutorialTheme(Color color, Color secondColor)
	{
		// Needs scnGame.instance with a room at index 0.
		RDRoom room = scnGame.instance.rooms[0];
		room.PreloadTheme(RDTheme.Tutorial);
		room.ShowThemeBackgrounds(RDTheme.Tutorial);
		room.camera.backgroundColor = secondColor;
		room.tutorialBg.GetComponent<RDTutorial>().SetNotesColor(color);
	}

	public static void RevealInExplorer(string path)
	{
		// Hands a file URL to the operating system, which opens the path with its default handler.
		Application.OpenURL("file://" + path);
	}

	public static void SetDirectoryAttributes(string path)
	{
		// Sets Normal on every file in the tree, clearing flags such as read-only; the directories
		// keep their own attributes.
		foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
		{
			File.SetAttributes(file, FileAttributes.Normal);
		}
	}

	public static async Task<string> TryDeleteDirectory(string path, int attempts, int delayMilliseconds)
	{
		string error = null;
		// Returns null on success, or else the message of the last failure. A wait follows every
		// failure, the last one included, and attempts of 0 or less try nothing and return null.
		// With 3 attempts at 100 ms, the waits add up to at most 300 ms.
		for (int i = 0; i < attempts; i++)
		{
			try
			{
				Directory.Delete(path, true);
				return null;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			await Task.Delay(delayMilliseconds);
		}
		return error;
	}
}
