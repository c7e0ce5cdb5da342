// Shared by the plug-in stand-ins (Facebook, Sway): the path of their files in the data folder
// (GAME_DATA_DIR, default ./game-data), made when missing.
using System;
using System.IO;

internal static class StandInData
{
	public static string FilePath(string name)
	{
		string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		dir = string.IsNullOrEmpty(dir) ? "game-data" : dir;
		Directory.CreateDirectory(dir);
		return Path.Combine(dir, name);
	}
}
