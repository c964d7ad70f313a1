/// <summary>
/// Holds the scene's intro menu, default instructions and whether starting afresh is selected.
/// </summary>
public class scnExpoMenu : scnBase
{
	public IntroMenu introMenu;

	public string defaultInstructions;

	public bool startAfreshSelected;
}
