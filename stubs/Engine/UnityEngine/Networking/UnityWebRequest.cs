// Stand-in for UnityEngine.Networking: the callers only import the namespace and make no requests, so it holds one empty type.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
