// Stand-in for JsonFx's JsonWriter under its original namespace JsonFx.Json; same rules as the bundled copy.
namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(value);
		}
	}
}
