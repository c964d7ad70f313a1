/*
 * A MonoBehaviour whose static printes method takes any object and has an empty body.
 */
using UnityEngine;

namespace RDTools
{
	public class RDBaseDll : MonoBehaviour
	{
		public static void printes(object o)
		{
		}
	}
}
