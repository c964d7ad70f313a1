/*
 * Categories that level event types fall into, plus None.
 */
namespace RDLevelEditor
{
	public enum EventCategory
	{
		Gameplay,
		RowFX,
		CamFX,
		VisualFX,
		Environment,
		Text,
		Utility,
		Song,
		Sounds,
		None
	}
}
