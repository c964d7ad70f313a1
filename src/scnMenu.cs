public class scnMenu : scnBase
{
}
