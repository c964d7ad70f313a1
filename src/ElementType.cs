/// <summary>
/// UI element kinds with explicit values listed out of numeric order, so the numbers, not the
/// declaration order, define each kind.
/// </summary>
public enum ElementType
{
    None = 0,
    Button = 1,
    VerticalMenu = 7,
    HorizontalMenu = 8,
    VerticalList = 10,
    HorizontalList = 11,
    Dropdown = 2,
    Inputfield = 3,
    Toggle = 4,
    Slider = 5,
    Label = 6,
    Selection = 9,
    Tab = 13,
    SelectableEntity = 12,
    Link = 14
}
