namespace RDLevelEditor
{
	public enum TextExplosionMode
	{
		Random
	}
}
