public class scnCLS : scnBase
{
	public new static scnCLS instance => scnBase.instance as scnCLS;

	public static bool errorLoadingLevel;

	public static string urlProtocolArg;
}
