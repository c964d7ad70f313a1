// Stand-in for SimpleJSON: the callers only import the namespace, so it holds one empty type.
namespace SimpleJSON
{
	public class JSONNode
	{
	}
}
