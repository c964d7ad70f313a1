public class scnCLS : scnBase
{
	public new static scnCLS instance => scnBase.instance as scnCLS;

	public static bool errorLoadingLevel;

	public static string urlProtocolArg;

	private void Awake()
	{
		base.Awake();
		scnBase._instance = this;
	}

	/// <summary>
	/// Plays the level given on the command line, or tells that the last level could not be loaded; a level that
	/// cannot be loaded comes back here.
	/// </summary>
	private void Start()
	{
		base.Start();
		currentLevelSelect = GC.SceneCustomLevelSelect;
		if (errorLoadingLevel)
		{
			errorLoadingLevel = false;
			UnityEngine.Debug.LogError("The level could not be loaded");
		}
		if (!string.IsNullOrEmpty(urlProtocolArg))
		{
			string path = urlProtocolArg;
			urlProtocolArg = null;
			scnBase.GoToLevel(path);
		}
	}
}
