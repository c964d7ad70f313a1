public class scnCalibration : scnBase
{
	public static string nextSceneName;
}
