/*
 * Attached to event classes to give their execution time, order and rooms usage. Both constructors
 * store only these three values, and the second one does so by forwarding to the first.
 */
using System;

namespace RDLevelEditor
{
	[AttributeUsage(AttributeTargets.Class)]
	public class LevelEventInfoAttribute : Attribute
	{
		public LevelEventExecutionTime executionTime;
		public int order;
		/// <summary>
		/// No constructor sets orderPrebar, ClassicChartControl or constantConditionalsOnly; they
		/// get values only through named attribute arguments.
		/// </summary>
		public int orderPrebar;
		public RoomsUsage roomsUsage;
		public bool ClassicChartControl;
		public bool constantConditionalsOnly;

		public LevelEventInfoAttribute(LevelEventExecutionTime executionTime, int order = 0, RoomsUsage useRooms = RoomsUsage.NotUsed, bool overrideVFX = false, bool overrideSong = false, bool hasAddButton = false, bool isDangerous = false, int orderIndex = 0, bool checkLead = false, int forcedOrder = 0, int defaultOrderOffset = 0)
		{
			this.executionTime = executionTime;
			this.order = order;
			roomsUsage = useRooms;
		}

		public LevelEventInfoAttribute(Type eventType, LevelEventCategory category, int categoryOrder, bool hidden, RoomsUsage useRooms, LevelEventExecutionTime executionTime, int order, bool overrideVFX, bool overrideSong = false, bool hasAddButton = false, bool isDangerous = false, bool checkLead = false)
			: this(executionTime, order, useRooms)
		{
		}
	}
}
