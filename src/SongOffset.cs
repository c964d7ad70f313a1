public class SongOffset
{
}
