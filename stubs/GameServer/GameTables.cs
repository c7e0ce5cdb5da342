// Stand-in for the game's server: its copy of the game's data, read from the same files the client
// reads (Resources/Tables/*.txt: tab-separated, a header row of field names, one record a row, array
// cells separated by ','), from the Resources folder beside the game assembly or a given folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;

namespace GameServer
{
	public sealed class GameTables
	{
		readonly string m_dir;
		readonly Dictionary<string, List<Dictionary<string, string>>> m_tables = new Dictionary<string, List<Dictionary<string, string>>>();

		public GameTables(string resourcesDir)
		{
			m_dir = resourcesDir ?? Path.Combine(Path.GetDirectoryName(typeof(ServerProcess).Assembly.Location), "Resources");
		}

		public string Text(string name)
		{
			return File.ReadAllText(Path.Combine(m_dir, "Tables", name + ".txt"));
		}

		/// <summary>The rows of a table file, each a field name → cell map.</summary>
		public List<Dictionary<string, string>> Rows(string name)
		{
			List<Dictionary<string, string>> rows;
			if (m_tables.TryGetValue(name, out rows)) return rows;
			rows = new List<Dictionary<string, string>>();
			string[] header = null;
			foreach (string line in Text(name).Split('\n'))
			{
				if (line.Trim().Length == 0) continue;
				string[] cells = line.TrimEnd('\r').Split('\t');
				if (header == null) { header = cells; continue; }
				var row = new Dictionary<string, string>();
				for (int i = 0; i < header.Length; i++) row[header[i].Trim()] = i < cells.Length ? cells[i].Trim() : string.Empty;
				rows.Add(row);
			}
			m_tables[name] = rows;
			return rows;
		}

		/// <summary>The first row whose field has this value, or null.</summary>
		public Dictionary<string, string> Row(string name, string field, string value)
		{
			return Rows(name).Find(r => r.ContainsKey(field) && r[field] == value);
		}

		public static long Long(Dictionary<string, string> row, string field)
		{
			string cell;
			return row != null && row.TryGetValue(field, out cell) && cell.Length > 0 ? (long)double.Parse(cell, CultureInfo.InvariantCulture) : 0;
		}

		public static int Int(Dictionary<string, string> row, string field) { return (int)Long(row, field); }

		public static double Double(Dictionary<string, string> row, string field)
		{
			string cell;
			return row != null && row.TryGetValue(field, out cell) && cell.Length > 0 ? double.Parse(cell, CultureInfo.InvariantCulture) : 0;
		}

		public static long[] Longs(Dictionary<string, string> row, string field)
		{
			string cell;
			if (row == null || !row.TryGetValue(field, out cell) || cell.Length == 0) return new long[0];
			return Array.ConvertAll(cell.Split(','), s => (long)double.Parse(s.Trim(), CultureInfo.InvariantCulture));
		}

		/// <summary>The races of the client's dummy race file (Tables/RaceDummyData: {"serverTime":..,"data":[RaceData..]}).</summary>
		public JsonData RaceFile()
		{
			return JsonMapper.ToObject(Text("RaceDummyData"))["data"];
		}

		/// <summary>The other players of the rank dummy file (Tables/RankDummyData, its world and friend lines), if any.</summary>
		public List<JsonData> RankPlayers()
		{
			var players = new List<JsonData>();
			string text;
			try { text = Text("RankDummyData"); }
			catch (IOException) { return players; }
			foreach (string line in text.Split('\n'))
			{
				if (line.Trim().Length == 0) continue;
				JsonData json = JsonMapper.ToObject(line);
				if (!Call.Has(json, "data") || !Call.Has(json["data"], "rank")) continue;
				JsonData rank = json["data"]["rank"];
				for (int i = 0; i < rank.Count; i++) players.Add(rank[i]);
			}
			return players;
		}
	}
}
