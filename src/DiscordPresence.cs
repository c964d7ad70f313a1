/// <summary>
/// Five presence settings, Full through Disabled, with implicit values 0 to 4.
/// </summary>
public enum DiscordPresence
{
    Full,
    NoEditor,
    NoCustom,
    Never,
    Disabled
}
