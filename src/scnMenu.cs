public class scnMenu : scnBase
{
	private void Awake()
	{
		base.Awake();
		scnBase._instance = this;
	}
}
