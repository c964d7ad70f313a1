public enum WaveType
{
	BoomAndRush
}
