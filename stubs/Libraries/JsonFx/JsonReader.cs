// Stand-in for JsonFx's JsonReader (the copy bundled with the A* Pathfinding Project), handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return default(T);
			}
			return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.settings);
		}
	}
}
