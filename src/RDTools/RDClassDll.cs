/*
 * RDTools class with three print methods, each with an empty body.
 */
namespace RDTools
{
	public class RDClassDll
	{
		public static void printem(object o)
		{
		}

		public static void printesw(object o)
		{
		}

		public void printe(object o)
		{
		}
	}
}
