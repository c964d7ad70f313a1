/// <summary>
/// Static shared flags, plus a short path to the RDConstants singleton.
/// </summary>
public static class RDC
{
	public static bool booth;
	public static WindowMovement windowMovement;

	public static RDConstants data => RDConstants.data;
}
