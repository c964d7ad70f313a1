/// <summary>
/// Four container kinds, None through Selection, with implicit values 0 to 3.
/// </summary>
public enum ContainerType
{
    None,
    VerticalMenu,
    HorizontalMenu,
    Selection
}
