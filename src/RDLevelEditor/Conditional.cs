using System;
using System.Collections.Generic;

namespace RDLevelEditor
{
	public abstract class Conditional
	{
		public int id;
		public string tag;
		public string description;

		protected Conditional(int id)
		{
			this.id = id;
		}

		public abstract ConditionalType type { get; }

		public ConditionalInfo info => GC.conditionalsInfo[type.ToString()];

		public Conditional CopyWithId(int id)
		{
			var copy = (Conditional)MemberwiseClone();
			copy.id = id;
			return copy;
		}

		public static Conditional Decode(Dictionary<string, object> dict)
		{
			throw new NotImplementedException("gap");
		}

		public string Encode()
		{
			throw new NotImplementedException("gap");
		}
	}
}
