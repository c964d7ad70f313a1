/// <summary>
/// Runs the base Awake, then registers itself as the scene instance; a static field keeps the next
/// scene's name.
/// </summary>
public class scnCalibration : scnBase
{
	public static string nextSceneName;

	private new void Awake()
	{
		base.Awake();
		_instance = this;
	}
}
