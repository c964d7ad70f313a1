/*
 * Builds a character's files in memory and then writes them to a folder. Generate fills
 * filesToWrite in one of two ways. For Custom it draws a numbered checkerboard spritesheet and a
 * JSON template. Otherwise it loads a built-in character's JSON, textures and speech sound from
 * Resources. It then finds names that already exist at the destination, waits on the editor's
 * overwrite dialog, and saves only while shouldSave is true. The fill step sets shouldSave,
 * cancelling or a failed write clears it, and its final value is passed to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using RDLevelEditor;
using UnityEngine;
using Color32 = UnityEngine.Color32;
using MathF = System.MathF;
using ValueType = System.ValueType;
using Object = UnityEngine.Object;
using Vector2Int = UnityEngine.Vector2Int;
using Guid = System.Guid;

public class CharacterTemplateGenerator
{
	public int targetRow = -1;
	public Character character;
	public string name;
	public string prevName;
	public Vector2Int resolution = new(40, 40);
	public int frameCount = 16;
	public bool running = false;
	
	// internal
	private bool shouldSave = false;
	private Dictionary<string, byte[]> filesToWrite;
	
	private const string CharactersResourcesFolder = "Characters";
	private const string CharactersSpeechResourcesFolder = "Sfx/SpeechTickers";

	public CharacterTemplateGenerator()
	{
		name = RDString.Get("editor.CharacterTemplateGenerator.defaultName");
		prevName = this.name;
	}

	public void ValidateValues()
	{
		// An empty name falls back to the last accepted name, and prevName is refreshed
		// afterwards.
		name = name.IsNullOrEmpty() ? prevName : name;
		resolution = new Vector2Int(
			Mathf.Max(1, resolution.x),
			Mathf.Max(1, resolution.y));
		// Frame count and both resolution axes are kept at 1 or more, so GetDimensions and the
		// texture size never get zero.
		frameCount = Math.Max(1, frameCount);
		
		prevName = name;
	}
	
	/// Coroutine dependent on what character is chosen:
	/// Custom -> generate from spritesheet creator
	/// else -> find internal character assets
	/// Once done, create resources based on that
	/// Done after writing to disk
	
	public IEnumerator Generate(string destinationPath, Action<bool> callback = null)
	{
		running = true;
		// Cleared first, so a fill step that stops early (such as a too-large spritesheet) leaves
		// nothing to save.
		shouldSave = false;

		filesToWrite = new Dictionary<string, byte[]>();
		
		if (character != Character.Custom)
		{
			yield return GetInternalCharacterResources();
		}
		else
		{
			yield return MakeSpritesheet();
		}

		List<string> wouldBeOverwritten = new List<string>();
		foreach (KeyValuePair<string, byte[]> file in filesToWrite)
		{
			if (File.Exists(Path.Combine(destinationPath, file.Key)))
				wouldBeOverwritten.Add(file.Key);
		}

		bool showingDialogBox = false;
		// The dialog callback clears showingDialogBox only after the dialog hides. Any option but
		// the first (overwrite) clears shouldSave.
		if (wouldBeOverwritten.Count > 0)
		{
			showingDialogBox = true;
			scnEditor level = scnEditor.instance;
			if (level != null)
			{
				level.dialog.Show(RDString.Get("editor.dialog.overwriteFiles").Replace("[files]", string.Join(", ", wouldBeOverwritten)),
					new[] { RDString.Get("editor.dialog.overwrite"), RDString.Get("editor.dialog.cancel") }, (int option) =>
					{
						scnEditor.instance.dialog.Hide(() =>
						{
							showingDialogBox = false;
							if (option != 0)
								shouldSave = false;
						});
					});
			}
		}
		
		// Waits one frame at a time until the dialog has been answered.
		while (showingDialogBox)
			yield return null;

		if (shouldSave)
			yield return SaveToDisk(destinationPath);
		
		// True only if the fill step finished, the user did not cancel and every write succeeded.
		callback?.Invoke(shouldSave);

		running = false;
	}

	public IEnumerator MakeSpritesheet()
	{
		// For example, 16 frames gives a 4x4 grid, so 40x40 cells make a 160x160 texture.
		Vector2Int gridSize = GetDimensions(frameCount);
		Vector2Int textureSize = new Vector2Int(resolution.x * gridSize.x, resolution.y * gridSize.y);
		// If either side reaches the device maximum, an error dialog is shown and nothing is
		// added, so shouldSave stays false.
		if (resolution.x * gridSize.x >= SystemInfo.maxTextureSize || resolution.y * gridSize.y >= SystemInfo.maxTextureSize)
		{
			string maxSize = $"{SystemInfo.maxTextureSize}x{SystemInfo.maxTextureSize}";
			string currentSize = $"{textureSize.x}x{textureSize.y}";
			string errorMessage = RDString.Get("editor.CharacterTemplateGenerator.tooLarge").Replace("[size]", currentSize).Replace("[maxSize]", maxSize);
			scnEditor.instance?.dialog.Show(errorMessage, new[] { RDString.Get("editor.PublishLevel.dialogOK") }, _ =>
			{
				scnEditor.instance.dialog.Hide();
			});
			yield break;
		}
		Texture2D spritesheet = new Texture2D(textureSize.x, textureSize.y, TextureFormat.RGBA32, false)
		{
			filterMode = FilterMode.Point // we use pixel art pls
		};
		Color32 evenColor = RDUtils.RGBAToColor((uint) 0x3DAEFFFF);
		Color32 oddColor = RDUtils.RGBAToColor((uint) 0x66AFFF);

		Vector2Int digitResolution = new Vector2Int(3, 3);
		Color32[][] digitData = new Color32[10][];

		// The numbers texture holds ten 3x3 digit glyphs side by side, with digit n in columns 3n
		// to 3n+2.
		ResourceRequest numbersTextureReq = Resources.LoadAsync<Texture2D>(Path.Combine(CharactersResourcesFolder, "SpritesheetNumbers"));
		yield return numbersTextureReq;
		Texture2D numbersTexture = numbersTextureReq.asset as Texture2D;
		Color32[] numbersData = numbersTexture.GetPixels32();
		for (uint n = 0; n < 10; n++)
		{
			Color32[] digitPixels = new Color32[digitResolution.x * digitResolution.y];
			
			for (uint x = 0; x < digitResolution.x; x++)
			{
				for (uint y = 0; y < digitResolution.y; y++)
				{
					// X and Y are flipped so numbersData[x] and numbersData[y] are... you know what i mean
					digitPixels[digitResolution.x * y + x] = numbersData[numbersTexture.width * (numbersTexture.height - 1 - y) + n * digitResolution.x + x];
				}
			}

			digitData[n] = digitPixels;
		}
		
		// Pixel data is bottom-up, so the height-1-actualY flip puts grid row 0 at the top of the
		// image.
		Color32[] data = new Color32[spritesheet.width * spritesheet.height];
		for (uint x = 0; x < gridSize.x; x++)
		{
			for (uint y = 0; y < gridSize.y; y++)
			{
				for (uint w = 0; w < resolution.x; w++)
				{
					for (uint h = 0; h < resolution.y; h++)
					{
						long actualX = x * resolution.x + w;
						long actualY = y * resolution.y + h;
						Color32 color = (x + y) % 2 == 0 ? evenColor : oddColor;

						data[spritesheet.width * (spritesheet.height - 1 - actualY) + actualX] = color;
					}
				}
				
				// Frame numbers are drawn only when cells are at least 5x5 pixels.
				if (resolution.x >= 5 && resolution.y >= 5)
				{
					// Frames are numbered row-major from the top-left. Digits are reversed so the
					// least significant one is placed first, at the right.
					int[] digits = GetDigits((int) (gridSize.x * y + x)).Reverse().ToArray();
					for (int d = 0; d < digits.Length; d++)
					{
						int digit = digits[d];

						// resolution - corner - digit position - digit size
						long xStart = (x + 1) * resolution.x - 1 - d - (d + 1) * digitResolution.x;
						long yStart = (y + 1) * resolution.y - 1 - digitResolution.y;

						for (int ix = 0; ix < digitResolution.x; ix++)
						{
							for (int iy = 0; iy < digitResolution.y; iy++)
							{
								int i = digitResolution.x * iy + ix;
								Color32 pixelColor = digitData[digit][i];
								
								long xIndex = xStart + ix;
								long yIndex = yStart + iy;
								// Glyph pixels at or left of the cell's left edge are dropped, so
								// long numbers do not spill into the neighbouring cell.
								if (xIndex <= x * resolution.x) continue;						
								long targetIndex = spritesheet.width * (spritesheet.height - 1 - yIndex) + xIndex;
								// The byte alpha is passed as t, which Lerp clamps to 0..1. Any
								// non-zero alpha therefore gives the glyph colour outright, and
								// zero keeps the checker.
								data[targetIndex] = Color32.Lerp(data[targetIndex], pixelColor, pixelColor.a);
							}
						}
					}
				}
			}
		}
		spritesheet.SetPixels32(data);
		filesToWrite.Add(name + ".png", spritesheet.EncodeToPNG());
		
		ResourceRequest jsonReq = Resources.LoadAsync<TextAsset>(Path.Combine(CharactersResourcesFolder, "Template"));
		yield return jsonReq;
		// The template's size placeholders get the per-frame resolution.
		string jsonFile = (jsonReq.asset as TextAsset)!.text.Replace("[sizeX]", resolution.x.ToString()).Replace("[sizeY]", resolution.y.ToString());
		filesToWrite.Add(name + ".json", new TextAsset(jsonFile).bytes);

		shouldSave = true;
		yield break;
	}
	
	public IEnumerator GetInternalCharacterResources()
	{
		// The enum name is used as the Resources asset name.
		string internalCharacter = character.ToString();

		// Each asset that is not found is skipped, and shouldSave is still set afterwards.
		yield return GetJsonGenAsset(CharactersResourcesFolder, internalCharacter, name);
		
		yield return GetCharacterAsset(CharactersResourcesFolder, internalCharacter, name);
		yield return GetCharacterAsset(CharactersResourcesFolder, internalCharacter, name, "_glow");
		yield return GetCharacterAsset(CharactersResourcesFolder, internalCharacter, name, "_freeze");
		yield return GetCharacterAsset(CharactersResourcesFolder, internalCharacter, name, "_outline");
		
		yield return GetSoundAsset(CharactersSpeechResourcesFolder, "sndSpeech" + internalCharacter, name);

		shouldSave = true;
		yield break;
	}
	
	////

	public IEnumerator SaveToDisk(string destinationPath)
	{
		// Files are written one at a time. The first failure logs, clears shouldSave and stops;
		// files already written stay on disk and filesToWrite is not cleared.
		foreach (KeyValuePair<string, byte[]> pair in filesToWrite)
		{
			var writeTask = File.WriteAllBytesAsync(Path.Combine(destinationPath, pair.Key), pair.Value);
			yield return writeTask;
			// The engine resumes a coroutine a frame after it yields a task, not when the task ends,
			// so the write is waited for here.
			while (!writeTask.IsCompleted)
				yield return null;
			if (writeTask.IsFaulted || writeTask.IsCanceled)
			{
				if (writeTask.Exception != null)
					Debug.LogException(writeTask.Exception);
				shouldSave = false;
				yield break;
			}
		}
		filesToWrite.Clear();
	}

	////

	private static Vector2Int GetDimensions(int n)
	{
		// why is the math over 9000 but hey atleast it works
		float tempSqrt = Mathf.Sqrt(n);
		List<int> divisors = new();
		for (int i = 1; i <= n; i++)
		{
			if (n % i == 0)
				divisors.Add(i);
		}
		
		// Picks the divisor nearest the square root. For 12 (divisors 1,2,3,4,6,12; root 3.46)
		// that is 3, and the next divisor, 4, gives 4x3. 16 gives 4x4 and 1 gives 1x1. A prime
		// such as 7 has two divisors, so it gets ceil and round of 2.65, which is 3x3.
		int nearest = divisors.IndexOf(divisors.OrderBy(d => Math.Abs(d - tempSqrt)).First());
		if (divisors.Count == 2)
			return new Vector2Int(Mathf.CeilToInt(tempSqrt), Mathf.RoundToInt(tempSqrt));
		if (divisors[nearest] * divisors[nearest] == n)
			return new Vector2Int(divisors[nearest], divisors[nearest]);
		
		int left = nearest + 1;
		return new Vector2Int(divisors[left], divisors[nearest]);
	}
	
	/// <summary>
	/// Yields the decimal digits, most significant first. For 12, tennerFactor starts at 100 and
	/// the loop yields 1 (12/10), then 2 (12-10, divided by 1). 0 yields a single 0.
	/// </summary>
	public static IEnumerable<int> GetDigits(int source) 
	{
		int individualFactor = 0;   // individual factor
		int tennerFactor = Convert.ToInt32(Math.Pow(10, source.ToString().Length)); // tens factor
		do {
			source = source - tennerFactor * individualFactor;
			tennerFactor = tennerFactor / 10;
			individualFactor = source / tennerFactor;
			yield return individualFactor;
		}
		while (tennerFactor > 1);
	}

	/// <summary>
	/// A texture that is not found adds nothing. The saved name keeps the suffix, such as
	/// name_glow.png.
	/// </summary>
	IEnumerator GetCharacterAsset(string path, string internalName, string finalName, string suffix = "")
	{
		string fileName = internalName + suffix;
		ResourceRequest req = Resources.LoadAsync<Texture2D>(Path.Combine(path, fileName)); // if this fails, it'll like return null or crash
		yield return req;
		if (req.asset == null) 
			yield break;
		filesToWrite.Add(finalName + suffix + ".png", ((Texture2D) req.asset).EncodeToPNG());
		yield break;
	}
	
	IEnumerator GetJsonGenAsset(string path, string internalName, string finalName, string suffix = "")
	{
		string fileName = internalName + suffix;
		ResourceRequest req = Resources.LoadAsync<TextAsset>(Path.Combine(path, fileName)); // if this fails, it'll like return null or crash
		yield return req;
		if (req.asset == null) 
			yield break;
		filesToWrite.Add(finalName + suffix + ".json", ((TextAsset) req.asset).bytes);
		yield break;
	}

	IEnumerator GetSoundAsset(string path, string internalName, string finalName, string suffix = "")
	{
		string fileName = internalName + suffix;
		ResourceRequest req = Resources.LoadAsync<AudioClip>(Path.Combine(path, fileName)); // if this fails, it'll like return null or crash
		yield return req;
		if (req.asset == null)
			yield break;
		AudioClip clip = (AudioClip) req.asset;
		MemoryStream memoryStream = null;
		// The encoder coroutine hands its output stream to the callback, and the progress value is
		// ignored.
		yield return scnEditor.instance.publishPopup.oggEncoder.EncodeToOgg(clip, 0, clip.length, null, (percentage, newMemoryStream) =>
		{
			memoryStream = newMemoryStream;
		});
		filesToWrite.Add(finalName + suffix + ".ogg", memoryStream.ToArray());
		yield break;
	}
}
