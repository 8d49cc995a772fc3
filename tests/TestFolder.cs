using System;
using System.Data;
using System.IO;
using System.Threading;
using Engine;
using Microsoft.Win32;
using Xunit;

// The working directory, the registry folder and LogicControl.Instance are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModToaster.Tests
{
	public static class TestFolder
	{
		public static readonly string ModServer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "modserver");
		public const string GameRegKey = @"SOFTWARE\Electronic Arts\EA Games\Command and Conquer Generals Zero Hour";

		/// <summary>
		/// The engine the tests share, made outside any synchronization context, so that it raises
		/// its events directly; its settings file lies in a folder of its own.
		/// </summary>
		public static readonly LogicControl Engine;

		static TestFolder()
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Create());
			SynchronizationContext context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			Directory.SetCurrentDirectory(Create());
			Engine = LogicControl.Instance;
			SynchronizationContext.SetSynchronizationContext(context);
		}

		public static string Create()
		{
			string path = Path.Combine(Path.GetTempPath(), "mt-test-" + Path.GetRandomFileName());
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// A game folder and key laid out by the game stand-in; the folder ends with a separator.
		/// </summary>
		public static string SetUpGame(string version)
		{
			string folder = Create();
			GameStandIn.Program.Main(new string[] { "--setup", folder, version });
			return folder + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Writes installed.ml into the folder: a row per mod, its name and its file in .big form.
		/// </summary>
		public static void WriteInstalledList(string folder, params string[] nameAndFile)
		{
			DataTable table = new DataTable("mod");
			table.Columns.Add("name");
			table.Columns.Add("file");
			table.Columns.Add("size", typeof(long));
			for (int i = 0; i < nameAndFile.Length; i += 2)
				table.Rows.Add(nameAndFile[i], nameAndFile[i + 1], 1);
			DataSet installed = new DataSet("installed");
			installed.Tables.Add(table);
			installed.WriteXml(Path.Combine(folder, "installed.ml"), XmlWriteMode.WriteSchema);
		}

		public static void RemoveGame()
		{
			Registry.LocalMachine.DeleteSubKeyTree(GameRegKey, false);
		}
	}
}
