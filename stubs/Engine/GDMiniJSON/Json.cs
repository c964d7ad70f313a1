// Stand-in for the MiniJSON parsers: GDMiniJSON.Json and the global Json that LevelBase and RDStartup call. Both hand the parsing on to Newtonsoft.Json and give Dictionary<string, object>, List<object>, string, int (long when it does not fit), double, bool or null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GDMiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
				return ToPlain(JToken.ReadFrom(reader));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);

		static object ToPlain(JToken token)
		{
			switch (token)
			{
				case JObject o:
					return o.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
				case JArray a:
					return a.Select(ToPlain).ToList();
				default:
					object value = ((JValue)token).Value;
					return value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : value;
			}
		}
	}
}

public static class Json
{
	public static object Deserialize(string json) => GDMiniJSON.Json.Deserialize(json);

	public static string Serialize(object obj) => GDMiniJSON.Json.Serialize(obj);
}
