/// <summary>
/// Guest credit details: a name, a type, a link and the link's type, all strings.
/// </summary>
public class GuestData
{
	public string name;
	public string type;
	public string link;
	public string linkType;
}
