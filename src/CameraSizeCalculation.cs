/// <summary>
/// Three camera size modes, Default through DefaultOrLess, with implicit values 0 to 2.
/// </summary>
public enum CameraSizeCalculation
{
    Default,
    FullyDynamic,
    DefaultOrLess
}
