// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: a mixer keeps its exposed values and hands out a group for any path asked for, as the mixer asset would; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			values.TryGetValue(name, out value);
			return true;
		}

		public bool ClearFloat(string name) => values.Remove(name);

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			string groupName = subPath.Substring(subPath.LastIndexOf('/') + 1);
			var found = groups.FindAll(g => g.name == groupName);
			if (found.Count == 0)
			{
				var group = new AudioMixerGroup { name = groupName, audioMixer = this };
				groups.Add(group);
				found.Add(group);
			}
			return found.ToArray();
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}
}
