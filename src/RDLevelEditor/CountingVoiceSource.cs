/*
 * Choices of counting voice, with Custom as the last option.
 */
namespace RDLevelEditor
{
	public enum CountingVoiceSource
	{
		JyiCount,
		JyiCountCalm,
		JyiCountTired,
		JyiCountVeryTired,
		JyiCountFast,
		JyiCountLegacy,
		JyiCountEnglish,
		JyiDajip,
		JyiBoytaJa,
		CommaCow,
		Custom
	}
}
