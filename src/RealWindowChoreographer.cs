public class RealWindowChoreographer : WindowChoreographer
{
	public static float WindowedSwitchTime = 0.5f;
}
