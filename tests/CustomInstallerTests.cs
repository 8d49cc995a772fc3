/*
 * Runs CustomInstaller through InstallerHost.Program.Main against a throwaway install folder
 * holding six empty payload files and a prepared game folder, then checks the files and the
 * registry. Install records InstallPath, moves the bitmaps and ZHAI.big into the game folder, and
 * moves the game's three scripts into the install folder's backup. Uninstall deletes installed
 * mods in either state and the payload, restores the scripts, empties the install folder and
 * removes the program key. Backing up or restoring a script fails rather than overwrite an
 * existing file, and a failed uninstall keeps the key so it can be rerun.
 */
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace ModToaster.Tests
{
	public class CustomInstallerTests
	{
		private const string ProgramKey = @"SOFTWARE\Future Features\ModToaster";
		/// <summary>
		/// The scripts the game setup creates under Data/Scripts: install moves them out and
		/// uninstall must put them back.
		/// </summary>
		private static readonly string[] Scripts = { "MultiplayerScripts.scb", "Scripts.ini", "SkirmishScripts.scb" };
		/// <summary>
		/// A fresh folder per test, since xUnit constructs the class anew for each test.
		/// </summary>
		private readonly string installDir = TestFolder.Create();

		public CustomInstallerTests()
		{
			foreach (string file in new string[] { "Install_Final.bmp", "launcher.bmp", "ZHAI.big", "ModToasterHelp.chm", "uninstall.dll", "ModToaster.exe" })
				File.WriteAllText(Path.Combine(installDir, file), "");
			// As after a first install: with "installed" set, Install shows no message box.
			Registry.LocalMachine.CreateSubKey(ProgramKey).SetValue("installed", true);
		}

		/// <summary>
		/// Calls CustomInstaller through stubs/InstallerHost, which does the Windows Installer's part.
		/// </summary>
		private void Run(bool install)
		{
			InstallerHost.Program.Main(new string[] { install ? "install" : "uninstall", installDir });
		}

		[Fact]
		public void InstallMovesThePayloadAndBacksUpTheScripts()
		{
			// The returned folder path ends with a separator, so file names are appended to it
			// directly.
			string game = TestFolder.SetUpGame("1.04");

			Run(true);

			Assert.Equal(installDir, Registry.LocalMachine.OpenSubKey(ProgramKey).GetValue("InstallPath"));
			foreach (string file in new string[] { "Install_Final.bmp", "launcher.bmp", "ZHAI.big" })
			{
				Assert.True(File.Exists(game + file), file);
				Assert.False(File.Exists(Path.Combine(installDir, file)), file);
			}
			foreach (string file in Scripts)
			{
				Assert.True(File.Exists(Path.Combine(installDir, "backup", file)), file);
				Assert.False(File.Exists(game + "Data/Scripts/" + file), file);
			}
		}

		[Fact]
		public void UninstallDeletesModsAndFilesAndRestoresTheScripts()
		{
			string game = TestFolder.SetUpGame("1.04");
			Run(true);
			// Two recorded mods, one active as .big and one inactive as .Mod, check that uninstall
			// removes both forms.
			TestFolder.WriteInstalledList(installDir, "Alpha Strike", "AlphaStrike.big", "Desert Storm", "DesertStorm.big");
			File.WriteAllText(game + "AlphaStrike.big", "active");
			File.WriteAllText(game + "DesertStorm.Mod", "inactive");

			Run(false);

			foreach (string file in new string[] { "AlphaStrike.big", "DesertStorm.Mod", "Install_Final.bmp", "launcher.bmp", "ZHAI.big" })
				Assert.False(File.Exists(game + file), file);
			// The game's own archive survives.
			Assert.True(File.Exists(game + "INIZH.big"));
			// The install folder must end up empty, backup folder included.
			Assert.Empty(Directory.GetFileSystemEntries(installDir));
			foreach (string file in Scripts)
				Assert.True(File.Exists(game + "Data/Scripts/" + file), file);
			Assert.Null(Registry.LocalMachine.OpenSubKey(ProgramKey));
		}

		[Fact]
		public void InstallWithoutTheGameOnlyRecordsThePath()
		{
			TestFolder.RemoveGame();

			Run(true);

			Assert.Equal(installDir, Registry.LocalMachine.OpenSubKey(ProgramKey).GetValue("InstallPath"));
			// All six files the constructor wrote stay in place and nothing is backed up.
			Assert.Equal(6, Directory.GetFiles(installDir).Length);
			Assert.False(Directory.Exists(Path.Combine(installDir, "backup")));
		}

		[Fact]
		public void InstallThatCannotBackUpTheScriptsFails()
		{
			TestFolder.SetUpGame("1.04");
			Directory.CreateDirectory(Path.Combine(installDir, "backup"));
			// A leftover backup of Scripts.ini blocks moving the game's copy, so Install must
			// throw instead of overwriting it.
			File.WriteAllText(Path.Combine(installDir, "backup", "Scripts.ini"), "from an earlier install");

			Assert.Throws<InstallException>(() => Run(true));
		}

		[Fact]
		public void UninstallThatFailsCanBeRunAgain()
		{
			string game = TestFolder.SetUpGame("1.04");
			Run(true);
			// A recreated script blocks the restore, so the first uninstall throws and keeps the
			// key; once the file is gone a second run finishes.
			File.WriteAllText(game + "Data/Scripts/Scripts.ini", "made again by the game");

			Assert.Throws<InstallException>(() => Run(false));
			Assert.NotNull(Registry.LocalMachine.OpenSubKey(ProgramKey));

			File.Delete(game + "Data/Scripts/Scripts.ini");
			Run(false);

			foreach (string file in Scripts)
				Assert.True(File.Exists(game + "Data/Scripts/" + file), file);
			Assert.Null(Registry.LocalMachine.OpenSubKey(ProgramKey));
		}

		[Fact]
		public void UninstallKeepsTheGamesOwnBitmap()
		{
			string game = TestFolder.SetUpGame("1.04");
			// A launcher.bmp already in the game folder must keep its content through install and
			// uninstall, while Install_Final.bmp is removed.
			File.WriteAllText(game + "launcher.bmp", "the game's");
			Run(true);

			Run(false);

			Assert.Equal("the game's", File.ReadAllText(game + "launcher.bmp"));
			Assert.False(File.Exists(game + "Install_Final.bmp"));
		}
	}
}
