/// <summary>
/// Four shake styles, Normal, Smooth, Rotate and BassDrop, with implicit values 0 to 3.
/// </summary>
public enum EditorShakeType
{
    Normal,
    Smooth,
    Rotate,
    BassDrop
}
