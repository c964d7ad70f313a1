/*
 * Reads an event class's LevelEventType value and its info attribute once, when it is constructed.
 */
using System;

namespace RDLevelEditor
{
	public class LevelEventInfo
	{
		public readonly LevelEventType eventTypeEnum;
		public readonly LevelEventInfoAttribute attribute;

		public LevelEventInfo(Type type)
		{
			// The class name minus "LevelEvent_" must match a LevelEventType name, or Enum.Parse
			// throws. For example, LevelEvent_MoveRoom gives MoveRoom.
			eventTypeEnum = Enum.Parse<LevelEventType>(type.Name.Replace("LevelEvent_", ""));
			// This is null when the class has no LevelEventInfo attribute.
			attribute = (LevelEventInfoAttribute)Attribute.GetCustomAttribute(type, typeof(LevelEventInfoAttribute));
		}
	}
}
