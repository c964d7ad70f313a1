/*
 * Audio load outcomes: New, or an external clip loaded successfully.
 */
namespace RDLevelEditor
{
	public enum RDAudioLoadType
	{
		New,
		SuccessExternalClipLoaded
	}
}
