// Stand-in for BitStrap (editor attributes and helpers): the callers only import the namespace, so it holds one empty attribute.
namespace BitStrap
{
	public class ButtonAttribute : System.Attribute
	{
	}
}
