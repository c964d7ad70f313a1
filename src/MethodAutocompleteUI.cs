/*
 * Autocomplete popup for method calls typed into an input field, active only when RDBase.isDev is
 * set. Search splits the text into an optional scope, a method name and an argument list. For each
 * known scope it reflects over public void instance methods declared on that type whose parameters
 * are all int, float, string or bool, caching them per type in a static dictionary. Each match
 * becomes a button under resultsContainer. Update moves a keyboard selection through these
 * buttons, and Return clicks the selected one.
 */
using RDLevelEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Type = System.Type;
using Array = System.Array;
using IEnumerator = System.Collections.IEnumerator;
using MathF = System.MathF;

public class MethodAutocompleteUI : MonoBehaviour
{
	/// <summary>
	/// Keys are shown in results and inserted into the text. The four room entries share one type,
	/// so its methods are cached once.
	/// </summary>
	private static readonly Dictionary<string, Type> scopes = new(){
		["level"] = typeof(LevelBase),
		["vfx"] = typeof(scrVfxControl),
		["room[0]"] = typeof(RDRoom),
		["room[1]"] = typeof(RDRoom),
		["room[2]"] = typeof(RDRoom),
		["room[3]"] = typeof(RDRoom),
	};
	private static readonly Dictionary<Type, string> supportedArgumentTypes = new(){
		[typeof(int)] = "int",
		[typeof(float)] = "float",
		[typeof(string)] = "string",
		[typeof(bool)] = "bool",
	};

	public RectTransform resultsContainer;
	public GameObject resultPrefab;

	private int resultCount;
	private int selectedResult;
	private Button selectedButton;

	private static readonly Dictionary<Type, List<CachedMethodInfo>> methodInfoCache = new();

	private scnEditor editor => scnEditor.instance;

	private void Awake()
	{
		resultPrefab.SetActive(false);
	}

	/// <summary>
	/// Gives, for example, "Foo(int a, bool b)". Any other parameter type makes it return false, so
	/// the method is left out.
	/// </summary>
	private static bool StringifyMethod(MethodInfo methodInfo, out string stringified)
	{
		stringified = null;

		// Documentation
		// basically just stringifies the methodinfo and checks if all arguments can even be used :dance:
		// also returns true if successful and false if not
		// i made it so non-supported types skip the method

		ParameterInfo[] arguments = methodInfo.GetParameters();
		List<string> argumentStrings = new();
		foreach (ParameterInfo arg in arguments)
		{
			Type type = arg.ParameterType;
			if (!supportedArgumentTypes.TryGetValue(type, out string stringType))
				return false;
			argumentStrings.Add(string.Join(' ', new[] { stringType, arg.Name }));
		}
		stringified = $"{methodInfo.Name}({string.Join(", ", argumentStrings)})";
		return true;
	}

	public void ShowPopup()
	{
		if (gameObject.activeSelf) return;
		gameObject.SetActive(true);
	}

	public void HidePopup()
	{
		if (!gameObject.activeSelf) return;
		gameObject.SetActive(false);
	}

	public void Search(InputField inputField, string inputString)
	{
		if (!RDBase.isDev)
			return;
		if (inputField.text.Length < 1)
		{
			HidePopup();
			return;
		}
		Type type = typeof(LevelBase);
		// If the level's custom class names a Level value, the "level" scope also lists that level
		// type's own methods.
		if (Enum.TryParse(editor.levelSettings.customClass, out Level level))
		{
			type = LevelSelector.GetLevelTypeFromEnum(level);
		}

		foreach (Transform child in resultsContainer)
			Destroy(child.gameObject);

		string[] splitOpenParenthesis = inputString.Split('(');
		// More than one "(" or more than one "." is treated as unparseable: the old results are
		// cleared, no new ones are added and the popup hides.
		string[] splitName = splitOpenParenthesis[0].Split('.');
		if (splitOpenParenthesis.Length > 2 || splitName.Length > 2)
		{
			HidePopup();
			return;
		}
		string referencingMethod = splitName[^1];
		string scope = splitName.Length == 2 ? splitName[0] : null;
		// Text after "(" minus its last character. "Foo(1,2)" gives two arguments, while "Foo()"
		// and "Foo(" give none.
		string[] arguments = splitOpenParenthesis.Length == 2 && splitOpenParenthesis[1].Length > 1 ? splitOpenParenthesis[1][..^1].Split(',') : Array.Empty<string>();
		bool isTypingArguments = arguments.Length > 0;

		resultCount = 0;
		foreach (KeyValuePair<string, Type> possibleScope in scopes)
		{
			// Scopes match by substring: "room" keeps all four room keys, and "1" keeps only
			// room[1].
			if (scope is { Length: > 0 } && !possibleScope.Key.Contains(scope)) continue;
			// With no dot, a scope whose key contains the typed word lists all of its methods.
			// Typing "vfx", for example, shows every vfx method.
			bool showAll = scope == null && possibleScope.Key.Contains(referencingMethod);
			List<Type> types = new() { possibleScope.Value };
			if (possibleScope.Key == "level" && type != possibleScope.Value)
				types.Add(type);
			foreach (Type scopeType in types)
			{
				if (!methodInfoCache.ContainsKey(scopeType))
				{
					MethodInfo[] validMethods = scopeType.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod).Where(methodInfo => methodInfo.ReturnType == typeof(void)).ToArray();
					List<CachedMethodInfo> cachedMethodInfos = new();
					foreach (MethodInfo methodInfo in validMethods)
					{
						if (StringifyMethod(methodInfo, out string stringified)) // only succeeds if all arguments are supported
							cachedMethodInfos.Add(new CachedMethodInfo { name = methodInfo.Name, stringified = stringified });
					}
					methodInfoCache.Add(scopeType, cachedMethodInfos);
				}
				
				foreach (var method in methodInfoCache[scopeType])
				{
					// Method names match by case-insensitive substring.
					if (!(showAll || method.name.Contains(referencingMethod, StringComparison.CurrentCultureIgnoreCase))) continue;
					GameObject resultInstance = Instantiate(resultPrefab, resultsContainer);
					resultInstance.SetActive(true);
					Text resultText = resultInstance.GetComponentInChildren<Text>(true);
					Button resultButton = resultInstance.GetComponentInChildren<Button>(true);
					resultText.text = string.Join('.', possibleScope.Key, method.stringified);
					resultButton.onClick.AddListener(() =>
					{
						// Clicking does nothing while arguments are being typed.
						if (isTypingArguments) return;
						inputField.text = possibleScope.Key + '.' + method.name + "()";
						inputField.Select();
						inputField.MoveTextEnd(false);
						// Leaves the caret between the parentheses.
						inputField.caretPosition = inputField.text.Length - 1; // move back 1 cuz the ()
					});
					resultCount++;
				}
			}
		}

		if (resultCount < 1)
		{
			HidePopup();
		}
		else
		{
			RectTransform rectTransform = GetComponent<RectTransform>();
			rectTransform.position = rectTransform.position.WithY(inputField.transform.position.y);
			// Moves the popup 17 units below the input field's line.
			rectTransform.anchoredPosition = rectTransform.anchoredPosition.WithY(rectTransform.anchoredPosition.y - 17);
			
			// 16 units per result plus 4. The popup itself is capped at 100, so 3 results give 52,
			// and 10 give 164 for the list but 100 for the popup.
			float overallHeight = resultCount * 16 + 4;
			resultsContainer.sizeDelta = new Vector2(resultsContainer.sizeDelta.x, overallHeight);

			float newHeight = Mathf.Min(overallHeight, 100);
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newHeight);
			
			selectedResult = 0;
			ShowPopup();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			// The index may leave the valid range here; UpdateSelection clamps it.
			selectedResult++;
		}
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			selectedResult--;
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			// simulate a down-up mouse_0 x.x
			resultsContainer.transform.GetChild(selectedResult).GetComponent<Button>().onClick.Invoke();
		}

		UpdateSelection();
	}

	private void UpdateSelection()
	{
		if (resultCount < 1) 
			return;
		// Clamped to 0..resultCount-1 before the button lookup.
		selectedResult = Math.Max(0, Math.Min(selectedResult, resultCount - 1));
		if (selectedButton != null)
			selectedButton.SetNormalColor(Color.clear);
		selectedButton = resultsContainer.GetChild(selectedResult).GetComponent<Button>();
		selectedButton.SetNormalColor(selectedButton.colors.selectedColor);
	}

	public class CachedMethodInfo
	{
		public string name;
		public string stringified;
	}
}
