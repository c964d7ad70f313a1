using System;
using System.Collections;
using System.Collections.Generic;

namespace RDLevelEditor
{
	public class LevelEvent_Base : RDClass
	{
		public LevelEventType type;
		public Tab tab;
		public int bar = 1;
		public float beat = 1f;
		public int y;
		public int row;
		public int[] rooms = { 0 };
		public string target;
		public string tag;
		public bool active = true;
		public bool selected;
		public bool tagRunNormally;
		public bool tagActive = true;
		public bool prepared;
		public bool usesY = true;
		public bool isBaseEvent;
		public int sortOrderOffset;
		public RoomsUsage roomsUsage;
		public LevelEventExecutionTime executionTime;
		public List<int> conditionals = new List<int>();
		public float conditionalDuration;
		public string debugStatsCustom;

		public LevelEvent_Base()
		{
			Enum.TryParse(GetType().Name.Replace("LevelEvent_", ""), out type);
		}

		public static LevelBase level => (scnBase.instance as scnGame)?.currentLevel;

		public scrVfxControl vfx => Vfx;
		public string name => type.ToString();
		public LevelEventInfo info => GC.levelEventsInfo[type];
		public string roomsKey => "rooms";
		public float bar1000timesbeat => bar * 1000 + beat;

		public int room
		{
			get => rooms[0];
			set => rooms = new[] { value };
		}

		public BarAndBeat barAndBeat
		{
			get => new BarAndBeat(bar, beat);
			set
			{
				bar = value.bar;
				beat = value.beat;
			}
		}

		public int sortOrder => throw new NotImplementedException("gap");
		public bool usesPrepare => throw new NotImplementedException("gap");
		public bool usesWindowDance => throw new NotImplementedException("gap");
		public Tab defaultTab => throw new NotImplementedException("gap");
		public InspectorPanel inspectorPanel => throw new NotImplementedException("gap");

		public virtual bool hasTaggedSpecialMethod => false;

		public virtual void Init()
		{
		}

		public virtual void OnCreate()
		{
			throw new NotImplementedException("gap");
		}

		public virtual void OnDelete()
		{
		}

		public virtual string Encode()
		{
			throw new NotImplementedException("gap");
		}

		public virtual void Decode(Dictionary<string, object> dict)
		{
			throw new NotImplementedException("gap");
		}

		public virtual IEnumerator Prepare()
		{
			prepared = true;
			yield break;
		}

		public virtual void Run()
		{
		}

		public virtual void RunPrebar()
		{
		}

		public virtual void TaggedActionVariant()
		{
		}

		public virtual string GetTooltipText() => string.Empty;

		public virtual string CustomControlName() => null;

		public void RunOnBeat(Action action, bool runAtStart = false, float? overrideOffset = null, float beat = -1f, bool runIf = false, bool holdStill = false, bool enableForMobile = false)
		{
			throw new NotImplementedException("gap");
		}

		public float BarAndBeatToAbsoluteBeat(BarAndBeat barAndBeat)
		{
			throw new NotImplementedException("gap");
		}

		public bool CheckConditionals(bool atLoad)
		{
			throw new NotImplementedException("gap");
		}

		public bool? HasConditional(int id)
		{
			if (conditionals.Contains(id))
			{
				return false;
			}
			return conditionals.Contains(-id - 1) ? true : null;
		}

		public void SetConditional(int id, bool? negated)
		{
			conditionals.Remove(id);
			conditionals.Remove(-id - 1);
			if (negated.HasValue)
			{
				conditionals.Add(negated.Value ? -id - 1 : id);
			}
		}

		public void CopyBasePropertiesFrom(LevelEvent_Base other, bool copyPosition = false, bool copyRow = false)
		{
			throw new NotImplementedException("gap");
		}

		public void CopyFrom(LevelEvent_Base other)
		{
			throw new NotImplementedException("gap");
		}

		public virtual void CopyFromInternal(LevelEvent_Base levelEvent)
		{
			throw new NotImplementedException("gap");
		}

		public void SanitizeRoomsData()
		{
			throw new NotImplementedException("gap");
		}

		public void SaveData()
		{
			throw new NotImplementedException("gap");
		}
	}
}
