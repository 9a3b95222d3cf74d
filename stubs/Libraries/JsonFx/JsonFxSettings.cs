// Stand-in for JsonFx (the copy bundled with the A* Pathfinding Project): the serialization rules it
// follows (public fields and read-write public properties, enums by name), handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
	internal static class JsonFxSettings
	{
		public static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new Resolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new StringEnumConverter() },
		};

		private sealed class Resolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
			{
				return base.GetSerializableMembers(objectType).Where(m => !(m is PropertyInfo p) || p.GetSetMethod() != null).ToList();
			}
		}
	}
}
