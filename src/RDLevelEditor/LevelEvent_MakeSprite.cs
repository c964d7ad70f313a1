namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnPrebar, -10, RoomsUsage.OneRoom, false, false, false, false, 0, false)]
	public class LevelEvent_MakeSprite : LevelEvent_Base
	{
		[JsonProperty]
		public string spriteId { get; set; }

		[JsonProperty]
		public string filename { get; set; }

		[JsonProperty]
		public Character character { get; set; }
	}
}
