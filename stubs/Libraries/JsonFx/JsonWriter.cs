// Stand-in for JsonFx's JsonWriter (the copy bundled with the A* Pathfinding Project), handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxSettings.settings);
		}
	}
}
