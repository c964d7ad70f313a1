/*
 * Constant conditional naming a system language, English unless set otherwise.
 */
using UnityEngine;

namespace RDLevelEditor
{
	[ConditionalInfo(isConstant = true)]
	public class Conditional_Language : Conditional
	{
		public SystemLanguage language = SystemLanguage.English;

		public Conditional_Language(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.Language;
	}
}
