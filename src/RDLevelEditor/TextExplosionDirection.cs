namespace RDLevelEditor
{
	public enum TextExplosionDirection
	{
		Right
	}
}
