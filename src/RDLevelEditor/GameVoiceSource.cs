/*
 * Choices of voice for game cues, including two None variants.
 */
namespace RDLevelEditor
{
	public enum GameVoiceSource
	{
		Nurse,
		NurseTired,
		NurseSwing,
		NurseSwingCalm,
		IanExcited,
		IanCalm,
		IanSlow,
		NoneBottom,
		NoneTop
	}
}
