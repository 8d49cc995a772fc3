// Stand-in for the game (Command and Conquer Generals Zero Hour), which this machine lacks.
// "generals.exe --setup <folder> <version>" lays out a game folder as the game's own installer
// leaves it (empty placeholder archives and scripts, and a copy of this program as generals.exe)
// and writes the game's registry key; the version is given as 1.04.
// Started from that folder, it appends to game.log there its arguments and the .big files present.
using System;
using System.IO;
using Microsoft.Win32;

namespace GameStandIn
{
	public class Program
	{
		private const string GameRegKey = @"SOFTWARE\Electronic Arts\EA Games\Command and Conquer Generals Zero Hour";

		public static void Main(string[] args)
		{
			string self = typeof(Program).Assembly.Location;
			if (args.Length == 3 && args[0] == "--setup")
			{
				string folder = Path.GetFullPath(args[1]) + Path.DirectorySeparatorChar;
				Directory.CreateDirectory(folder + "Data/Scripts");
				foreach (string file in new string[] { "INIZH.big", "W3DZH.big", "Data/Scripts/MultiplayerScripts.scb", "Data/Scripts/Scripts.ini", "Data/Scripts/SkirmishScripts.scb" })
					File.WriteAllText(folder + file, "");
				File.Copy(self, folder + "generals.exe", true);

				string[] version = args[2].Split('.');
				RegistryKey key = Registry.LocalMachine.CreateSubKey(GameRegKey);
				key.SetValue("InstallPath", folder);
				key.SetValue("Version", (int.Parse(version[0]) << 16) | int.Parse(version[1]), RegistryValueKind.DWord);
				key.Close();
				return;
			}

			string dir = Path.GetDirectoryName(self);
			string[] archives = Directory.GetFiles(dir, "*.big");
			for (int i = 0; i < archives.Length; i++)
				archives[i] = Path.GetFileName(archives[i]);
			Array.Sort(archives);
			File.AppendAllText(Path.Combine(dir, "game.log"), "args: " + string.Join(" ", args) + " | archives: " + string.Join(" ", archives) + Environment.NewLine);
		}
	}
}
