// Stand-in for the game's server: its players kept across starts, as a game server keeps them. Run on its own, the
// server reads players.json beside it at the start and writes it after each command; the tests' in-process servers
// keep theirs in memory unless a test names a file of its own (PlayersFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public sealed partial class GameServer
{
	public string PlayersFile;

	// The accounts with their players and what the zones share; every field of the records in them.
	static readonly string[] savedFields = { "accounts", "zoneRobots", "robotSerial", "ladders", "wangZheLadders", "bossLeft", "allLegions",
		"legionSerial", "chat", "singleChat", "orderSerial" };
	static readonly JsonSerializerSettings saving = new JsonSerializerSettings { ContractResolver = new Fields(),
		PreserveReferencesHandling = PreserveReferencesHandling.Objects, ObjectCreationHandling = ObjectCreationHandling.Replace };

	sealed class Fields : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type type)
		{
			if (type == typeof(GameServer))
				return savedFields.Select(name => (MemberInfo)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)).ToList();
			if (type.Assembly == typeof(object).Assembly)
				return base.GetSerializableMembers(type);
			return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Cast<MemberInfo>().ToList();
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			if (member is FieldInfo)
			{
				property.ValueProvider = new ReflectionValueProvider(member);
				property.Readable = property.Writable = true;
			}
			return property;
		}

		protected override JsonObjectContract CreateObjectContract(Type type)
		{
			JsonObjectContract contract = base.CreateObjectContract(type);
			if (type == typeof(Player))
				contract.DefaultCreator = () => new Player("");
			return contract;
		}
	}

	void LoadPlayers()
	{
		if (PlayersFile != null && File.Exists(PlayersFile))
			JsonConvert.PopulateObject(File.ReadAllText(PlayersFile), this, saving);
	}

	void SavePlayers()
	{
		if (PlayersFile == null)
			return;
		File.WriteAllText(PlayersFile + ".new", JsonConvert.SerializeObject(this, saving));
		File.Move(PlayersFile + ".new", PlayersFile, true);
	}
}
