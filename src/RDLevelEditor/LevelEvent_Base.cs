using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
		private int timesExecuted;

		public LevelEvent_Base()
		{
			Enum.TryParse(GetType().Name.Replace("LevelEvent_", ""), out type);
			executionTime = (Attribute.GetCustomAttribute(GetType(), typeof(LevelEventInfoAttribute)) as LevelEventInfoAttribute)?.executionTime ?? LevelEventExecutionTime.OnBar;
			Init();
		}

		public static LevelBase level => (scnBase.instance as scnGame)?.currentLevel;

		public scrVfxControl vfx => Vfx;
		public string name => type.ToString();
		public LevelEventInfo info => GC.levelEventsInfo[type];
		public string roomsKey => "rooms";
		public float bar1000timesbeat => bar * 1000 + beat;

		public int room
		{
			get => rooms.Length == 0 ? 0 : rooms[0];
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

		/// <summary>
		/// Place in time (bar, then beat to a 48th), then the order of the event's class plus its own offset.
		/// </summary>
		public int sortOrder => (bar * 4096 + (int)Math.Round(beat * 48f)) * 128 + ((LevelEventInfoAttribute)Attribute.GetCustomAttribute(GetType(), typeof(LevelEventInfoAttribute))).order + sortOrderOffset;
		public bool usesPrepare => GetType().GetMethod(nameof(Prepare)).DeclaringType != typeof(LevelEvent_Base);
		public bool usesWindowDance => this is LevelEvent_NewWindowDance or LevelEvent_WindowResize or LevelEvent_SetWindowContent or LevelEvent_RenameWindow or LevelEvent_HideWindow or LevelEvent_ReorderWindows or LevelEvent_SetMainWindow or LevelEvent_DesktopColor;
		public Tab defaultTab => RDEditorConstants.levelEventTabs.First(t => t.Value.Contains(type)).Key;
		public InspectorPanel inspectorPanel => scnEditor.instance.inspectorPanelManager.Get(type);

		public virtual bool hasTaggedSpecialMethod => false;

		public virtual void Init()
		{
		}

		public virtual void OnCreate()
		{
			Init();
		}

		public virtual void OnDelete()
		{
		}

		/// <summary>
		/// The [JsonProperty] properties that can be set, with their keys and enabledIf methods, in declaration order.
		/// </summary>
		private (PropertyInfo property, string key, MethodInfo enabledIf)[] jsonProperties
		{
			get
			{
				Type eventType = GetType();
				if (!jsonPropertiesByType.TryGetValue(eventType, out var list))
				{
					list = (from property in eventType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
						let attribute = property.GetCustomAttribute<JsonPropertyAttribute>()
						where attribute != null && property.CanWrite
						select (property, string.IsNullOrEmpty(attribute.key) ? property.Name : attribute.key,
							attribute.enabledIf == null ? null : eventType.GetMethod(attribute.enabledIf, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, Type.EmptyTypes))).ToArray();
					jsonPropertiesByType[eventType] = list;
				}
				return list;
			}
		}

		private static readonly Dictionary<Type, (PropertyInfo property, string key, MethodInfo enabledIf)[]> jsonPropertiesByType = new Dictionary<Type, (PropertyInfo, string, MethodInfo)[]>();

		private bool hasTargetProperty => jsonProperties.Any(p => p.key == "target");

		private static string Pair(string key, object value) => RDEditorUtils.EncodeKeyValue(key, RDEditorUtils.EncodeValue(value), true);

		/// <summary>
		/// "key": value pairs joined by ", ": type, bar, beat, y (when used), row, target (a sprite's, when set), the
		/// properties whose enabledIf holds, rooms, then tag, tagRunNormally, active, conditionals and
		/// conditionalDuration when they differ from their defaults.
		/// </summary>
		public virtual string Encode()
		{
			var pairs = new List<string> { Pair("type", type), Pair("bar", bar), Pair("beat", beat) };
			if (usesY)
				pairs.Add(Pair("y", y));
			pairs.Add(Pair("row", row));
			if (!string.IsNullOrEmpty(target) && !hasTargetProperty)
				pairs.Add(Pair("target", target));
			foreach (var (property, key, enabledIf) in jsonProperties)
			{
				if (enabledIf == null || (bool)enabledIf.Invoke(this, null))
					pairs.Add(Pair(key, property.GetValue(this)));
			}
			pairs.Add(Pair("rooms", rooms));
			if (!string.IsNullOrEmpty(tag))
				pairs.Add(Pair("tag", tag));
			if (tagRunNormally)
				pairs.Add(Pair("tagRunNormally", true));
			if (!active)
				pairs.Add(Pair("active", false));
			if (conditionals.Count > 0)
				pairs.Add(Pair("conditionals", conditionals));
			if (conditionalDuration != 0f)
				pairs.Add(Pair("conditionalDuration", conditionalDuration));
			return string.Join(", ", pairs);
		}

		/// <summary>
		/// Starts from Init's values and sets each base key and property whose key is in the dictionary.
		/// </summary>
		public virtual void Decode(Dictionary<string, object> dict)
		{
			Init();
			if (RDEditorConstants.levelEventTabs != null && RDEditorConstants.levelEventTabs.Any(t => t.Value.Contains(type)))
				tab = defaultTab;
			object value;
			if (dict.TryGetValue("bar", out value))
				bar = Convert.ToInt32(value);
			if (dict.TryGetValue("beat", out value))
				beat = RDEditorUtils.DecodeFloat(value);
			if (dict.TryGetValue("y", out value))
				y = Convert.ToInt32(value);
			if (dict.TryGetValue("row", out value))
				row = Convert.ToInt32(value);
			if (dict.TryGetValue("target", out value) && !hasTargetProperty)
				target = value as string;
			if (dict.TryGetValue("rooms", out value))
				rooms = (int[])RDEditorUtils.DecodeValue(typeof(int[]), value);
			if (dict.TryGetValue("tag", out value))
				tag = value as string;
			if (dict.TryGetValue("tagRunNormally", out value))
				tagRunNormally = RDEditorUtils.DecodeBool(value);
			if (dict.TryGetValue("active", out value))
				active = RDEditorUtils.DecodeBool(value);
			if (dict.TryGetValue("conditionals", out value))
				conditionals = ((int[])RDEditorUtils.DecodeValue(typeof(int[]), value)).ToList();
			if (dict.TryGetValue("conditionalDuration", out value))
				conditionalDuration = RDEditorUtils.DecodeFloat(value);
			foreach (var (property, key, _) in jsonProperties)
			{
				if (dict.TryGetValue(key, out value))
					property.SetValue(this, RDEditorUtils.DecodeValue(property.PropertyType, value, this is LevelEvent_PlaySong));
			}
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

		/// <summary>
		/// Runs the action on the event's beat (or on beat, counted from 0) of the bar being prepared, at once when runAtStart
		/// or when run from a tag (then the event's own tagged variant instead, where it has one), and only if its conditionals
		/// hold then.
		/// </summary>
		public void RunOnBeat(Action action, bool runAtStart = false, float? overrideOffset = null, float beat = -1f, bool runIf = false, bool holdStill = false, bool enableForMobile = false)
		{
			void RunNow()
			{
				if (!CheckConditionals(false))
				{
					return;
				}
				timesExecuted++;
				UnityEngine.Debug.Log(FormattableString.Invariant($"Event {type} (bar {bar} beat {this.beat}) at bar {conductor.barNumberUpdateOnBar} beat {conductor.currentBeat + 1f:0.##}, {conductor.visualPos:0.###} s"));
				level.LevelEventWasRun(this);
				action();
			}
			if (runAtStart || level.runningFromTag)
			{
				if (level.runningFromTag && GetType().GetMethod(nameof(TaggedActionVariant)).DeclaringType != typeof(LevelEvent_Base))
				{
					action = TaggedActionVariant;
				}
				RunNow();
			}
			else
			{
				scrExecuteOnCertainBeat.Add(RunNow, overrideOffset.HasValue ? overrideOffset.Value - 1f : beat >= 0f ? beat : this.beat - 1f);
			}
		}

		/// <summary>
		/// Beats from bar 1 beat 1, through the level's crotchets in each bar.
		/// </summary>
		public float BarAndBeatToAbsoluteBeat(BarAndBeat barAndBeat)
		{
			int[] crotchets = level.crotchetsInEachBar;
			float beats = barAndBeat.beat - 1f;
			for (int b = 1; b < barAndBeat.bar; b++)
			{
				beats += crotchets[Math.Min(b, crotchets.Length - 1)];
			}
			return beats;
		}

		/// <summary>
		/// Whether every conditional of the event holds (a negated one must not); at load only the constant ones are checked.
		/// </summary>
		public bool CheckConditionals(bool atLoad)
		{
			foreach (int id in conditionals)
			{
				int realId = id < 0 ? -id - 1 : id;
				Conditional conditional = (level?.data ?? RDLevelData.current)?.conditionals.Find(c => c.id == realId);
				if (conditional == null || atLoad && !(Attribute.GetCustomAttribute(conditional.GetType(), typeof(ConditionalInfoAttribute)) as ConditionalInfoAttribute)?.isConstant == true)
				{
					continue;
				}
				if (Holds(conditional) == id < 0)
				{
					return false;
				}
			}
			return true;
		}

		private bool Holds(Conditional conditional)
		{
			switch (conditional)
			{
				case Conditional_Custom custom:
					return Convert.ToBoolean(level.EvalStringWithVariables(custom.expression));
				case Conditional_Language language:
					return RDString.language == language.language;
				case Conditional_PlayerMode playerMode:
					return GC.twoPlayerMode == playerMode.twoPlayerMode;
				case Conditional_Narration narration:
					return Narration.IsEnabled == narration.enabled;
				case Conditional_TimesExecuted times:
					return timesExecuted < times.maxTimes;
				case Conditional_LastHit lastHit:
					List<scnGame.HitInfo> hits = lastHit.row < 0 ? game.allHitOffsets : game.rowsHitOffsets[lastHit.row];
					if (hits.Count == 0)
					{
						return false;
					}
					OffsetType offset = hits[hits.Count - 1].offsetType;
					return lastHit.result switch
					{
						HitType.Hit => offset == OffsetType.Perfect,
						HitType.EarlyOnly => offset < OffsetType.Perfect,
						HitType.LateOnly => offset > OffsetType.Perfect,
						_ => offset != OffsetType.Perfect
					};
				default:
					return true;
			}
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

		/// <summary>
		/// Copies the base keys other than type: rooms, target, tag, active, conditionals; bar, beat and y with
		/// copyPosition; row with copyRow.
		/// </summary>
		public void CopyBasePropertiesFrom(LevelEvent_Base other, bool copyPosition = false, bool copyRow = false)
		{
			rooms = (int[])other.rooms.Clone();
			target = other.target;
			tag = other.tag;
			tagRunNormally = other.tagRunNormally;
			active = other.active;
			conditionals = new List<int>(other.conditionals);
			conditionalDuration = other.conditionalDuration;
			if (copyPosition)
			{
				bar = other.bar;
				beat = other.beat;
				y = other.y;
			}
			if (copyRow)
			{
				row = other.row;
			}
		}

		/// <summary>
		/// A copy of the other event: its base keys with position and row, then its own properties.
		/// </summary>
		public void CopyFrom(LevelEvent_Base other)
		{
			CopyBasePropertiesFrom(other, true, true);
			CopyFromInternal(other);
		}

		/// <summary>
		/// The event type's own settable properties, values as they are (not deep copies).
		/// </summary>
		public virtual void CopyFromInternal(LevelEvent_Base levelEvent)
		{
			foreach (var (property, _, _) in jsonProperties)
			{
				property.SetValue(this, property.GetValue(levelEvent));
			}
		}

		/// <summary>
		/// Trims rooms to what roomsUsage allows: rooms 0 to 3, and 4 (on top) where the usage has it; one room keeps
		/// the first; no usable room, or rooms not used, leaves room 0.
		/// </summary>
		public void SanitizeRoomsData()
		{
			int maxRoom = roomsUsage is RoomsUsage.OneRoomOrOnTop or RoomsUsage.ManyRoomsAndOnTop ? 4 : 3;
			int[] valid = rooms.Where(r => r >= 0 && r <= maxRoom).Distinct().ToArray();
			if (roomsUsage == RoomsUsage.NotUsed || valid.Length == 0)
				rooms = new[] { 0 };
			else if (roomsUsage is RoomsUsage.OneRoom or RoomsUsage.OneRoomOrOnTop)
				rooms = new[] { valid[0] };
			else
				rooms = valid;
		}

		/// <summary>
		/// After a change made to the event outside its panel: the level is unsaved and the event's control and panel show it.
		/// </summary>
		public void SaveData()
		{
			scnEditor editor = scnEditor.instance;
			editor.theresChangesToSave = true;
			editor.UpdateUnsavedIndicator(true);
			InspectorPanel panel = inspectorPanel;
			panel.currentEventControl?.UpdateUI();
			if (panel.currentLevelEvent == this)
			{
				panel.UpdateUI(this);
			}
		}
	}
}
