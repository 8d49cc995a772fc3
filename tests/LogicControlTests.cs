/*
 * Drives the shared LogicControl engine against the local FTP servers, with a fresh program folder
 * and game folder for each test. xUnit builds a new instance per test, so the constructor makes
 * the program folder current, lays out a version 1.04 game, points the settings at the fixture and
 * subscribes handlers that record every engine event as a string. Dispose unsubscribes them
 * because the engine outlives the instance. Asynchronous operations are checked by waiting for an
 * event whose text starts with a given prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Engine;
using RFS;
using uninstall;
using Xunit;

namespace ModToaster.Tests
{
	public class LogicControlTests : IClassFixture<FtpServerFixture>, IDisposable
	{
		/// <summary>
		/// One engine serves the whole process, so settings that one test changes, such as the
		/// password or server, stay changed until the next constructor sets them again.
		/// </summary>
		private readonly LogicControl logic = TestFolder.Engine;
		private readonly string programDir = TestFolder.Create();
		private readonly string server;
		private readonly string game;
		private readonly List<string> events = new List<string>();

		public LogicControlTests(FtpServerFixture ftp)
		{
			server = ftp.Folder;
			// Relative paths such as "index.ml" in the tests resolve here, which is why a copy to
			// "index.ml" ends up in programDir.
			Directory.SetCurrentDirectory(programDir);
			game = TestFolder.SetUpGame("1.04");
			logic.Settings.FtpUrl = "127.0.0.1";
			logic.Settings.FtpUserName = FtpServerFixture.User;
			logic.Settings.FtpPassword = FtpServerFixture.Password;
			logic.ErrorEvent += OnError;
			logic.TransferStatusEvent += OnTransfer;
			logic.ConnectionStatusEvent += OnConnection;
			logic.Refresh();
		}

		public void Dispose()
		{
			logic.ErrorEvent -= OnError;
			logic.TransferStatusEvent -= OnTransfer;
			logic.ConnectionStatusEvent -= OnConnection;
		}

		/// <summary>
		/// Each handler appends under the same lock WaitFor reads with; transfer events read as
		/// status then message, for example "End alpha.zip".
		/// </summary>
		private void OnError(object sender, EngineErrorArgs e)
		{
			lock (events) events.Add("Error " + e.ErrorMessage);
		}

		private void OnTransfer(object sender, EngineTransferArgs e)
		{
			lock (events) events.Add(e.Status + " " + e.InfoMessage);
		}

		private void OnConnection(object sender, EngineConnectionArgs e)
		{
			lock (events) events.Add("Connection " + e.Status);
		}

		/// <summary>
		/// Polls every 50 ms and returns false once more than 20 seconds have passed; a condition
		/// that is already true returns at once without sleeping.
		/// </summary>
		private static bool WaitUntil(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.Elapsed.TotalSeconds > 20)
					return false;
				Thread.Sleep(50);
			}
			return true;
		}

		/// <summary>
		/// Matches by prefix, so "End" is met by "End alpha.zip" or any other End event; on timeout
		/// the exception lists the events seen so far.
		/// </summary>
		private void WaitFor(string eventStart)
		{
			Func<bool> seen = delegate
			{
				lock (events) return events.Exists(e => e.StartsWith(eventStart));
			};
			if (!WaitUntil(seen))
				throw new Exception("No event " + eventStart + " in: " + string.Join(", ", events.ToArray()));
		}

		/// <summary>
		/// The sample index and mods in the program folder, as after an update check and an import.
		/// </summary>
		private void InstallSampleMods(params string[] zips)
		{
			// Puts index.ml and both sample zips into the program folder by path; each named zip
			// is then installed from there.
			logic.CopyToMTFolder(new string[] { Path.Combine(server, "index.ml"), Path.Combine(server, "alpha.zip"), Path.Combine(server, "desert.zip") });
			logic.Refresh();
			foreach (string zip in zips)
				logic.InstallModFile(zip);
			logic.Refresh();
		}

		[Fact]
		public void CheckForUpdatesDownloadsTheIndex()
		{
			// DownloadIndex returns before the transfer ends, so the test waits for the Finished
			// event before Refresh reads the index.
			logic.DownloadIndex();
			WaitFor("Finished index.ml");

			logic.Refresh();

			Assert.Equal(new[] { "Alpha Strike", "Desert Storm" }, logic.GetDisplayList());
			Assert.Empty(logic.GetInstalledModList());
		}

		[Fact]
		public void DownloadReportsProgressAndFetchesTheZip()
		{
			File.Copy(Path.Combine(server, "index.ml"), "index.ml");
			logic.Refresh();

			logic.Download("Alpha Strike");
			WaitFor("End alpha.zip");

			Assert.Contains("Start alpha.zip", events);
			Assert.Contains("Progress alpha.zip", events);
			Assert.Equal(File.ReadAllBytes(Path.Combine(server, "alpha.zip")), File.ReadAllBytes(Path.Combine(programDir, "alpha.zip")));
			// After the transfer there is nothing to stop.
			logic.AbortDownload();
		}

		[Fact]
		public void ADataConnectionThatFailsReleasesTheLocalFile()
		{
			FtpClient client = new FtpClient("127.0.0.1", FtpServerFixture.User, FtpServerFixture.Password, 10, FtpServerFixture.UnreachableDataPort);
			string local = Path.Combine(programDir, "alpha.zip");

			client.Download(delegate { }, delegate { }, "alpha.zip", local, 8928, false);

			// FileMode.Open needs the file the download created, and FileShare.None asks for sole
			// access to it after the failure.
			File.Open(local, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}

		[Fact]
		public void AbortStopsTheDownloadAndClosesTheConnection()
		{
			string big = Path.Combine(server, "big.zip");
			// SetLength makes a 200,000,000-byte file, large enough that the abort arrives while
			// the transfer is still running.
			using (FileStream file = File.Create(big))
				file.SetLength(200000000);
			File.WriteAllText("index.ml", File.ReadAllText(Path.Combine(server, "index.ml")).Replace("alpha.zip", "big.zip"));
			logic.Refresh();

			logic.Download("Alpha Strike");
			WaitFor("Progress big.zip");
			logic.AbortDownload();
			WaitFor("Connection Closed");
			// Any End event counts here; the assertions below require that it is not "End big.zip"
			// and that no partial file is left.
			WaitFor("End");
			File.Delete(big);

			Assert.DoesNotContain("End big.zip", events);
			Assert.False(File.Exists(Path.Combine(programDir, "big.zip")));
		}

		[Fact]
		public void DownloadErrorsRaiseTheErrorEvent()
		{
			// Three failures run in order on one engine: a file missing on the server, a wrong
			// password, then a host where nothing listens.
			File.WriteAllText("index.ml", File.ReadAllText(Path.Combine(server, "index.ml")).Replace("alpha.zip", "ghost.zip"));
			logic.Refresh();

			logic.Download("Alpha Strike");
			WaitFor("Error File: ghost.zip does not exist");

			logic.Settings.FtpPassword = "wrong";
			logic.DownloadIndex();
			WaitFor("Error Password incorect");

			// Nothing listens there.
			logic.Settings.FtpUrl = "127.0.0.2";
			logic.DownloadIndex();
			WaitFor("Error Failed to open connection to the server");
		}

		[Fact]
		public void LogOnWithAWrongPasswordIsNotLoggedIn()
		{
			bool loggedOn = false;
			RemoteFtpFileSystem ftp = new RemoteFtpFileSystem("127.0.0.1", FtpServerFixture.User, "wrong");
			// The file system itself notifies once the login has returned; its client notifies before.
			ftp.NotifyStatusEvent += delegate(object sender, RFSNotifyArgs e) { loggedOn |= sender == ftp; };

			ftp.LogOn();

			Assert.True(WaitUntil(() => loggedOn));
			Assert.False(ftp.IsLoggedIn);
		}

		[Fact]
		public void InstalledModIsListedAndReadByTheInstaller()
		{
			InstallSampleMods("alpha.zip");

			Assert.Equal(new[] { "Alpha Strike" }, logic.GetInstalledModList());
			Assert.True(logic.IsModInstalled("Alpha Strike"));
			Assert.False(logic.IsModInstalled("Desert Storm"));
			Assert.True(File.Exists(game + "AlphaStrike.Mod"));
			Assert.False(File.Exists(game + "AlphaStrike.big"));

			new CustomInstaller().DeleteMods(programDir);

			Assert.False(File.Exists(game + "AlphaStrike.Mod"));
		}

		[Fact]
		public void PlayActivatesOnlyTheChosenMod()
		{
			InstallSampleMods("alpha.zip", "desert.zip");

			logic.Play("Desert Storm");

			Assert.True(File.Exists(game + "DesertStorm.big"));
			Assert.True(File.Exists(game + "AlphaStrike.Mod"));
			// game.log appears some time after Play, so it is polled; its archive line lists
			// DesertStorm.big beside INIZH.big and W3DZH.big, and no AlphaStrike archive.
			Assert.True(WaitUntil(() => File.Exists(game + "game.log")));
			Assert.Contains("archives: DesertStorm.big INIZH.big W3DZH.big", File.ReadAllText(game + "game.log"));

			// Play with null leaves no mod active, and DesertStorm goes back from .big to .Mod.
			logic.Play(null);

			Assert.Empty(Directory.GetFiles(game, "*Storm.big"));
			Assert.True(File.Exists(game + "DesertStorm.Mod"));
		}

		[Fact]
		public void UnInstallModDeletesItsFilesAndRecord()
		{
			InstallSampleMods("alpha.zip", "desert.zip");

			logic.UnInstallMod("Alpha Strike");
			logic.Refresh();

			Assert.Equal(new[] { "Desert Storm" }, logic.GetInstalledModList());
			Assert.False(File.Exists(game + "AlphaStrike.Mod"));
			Assert.True(File.Exists(game + "DesertStorm.Mod"));
		}

		[Fact]
		public void CheckZeroHourNeedsVersion104()
		{
			// Without the game's registry key the check fails, as it does for version 1.03; each
			// SetUpGame lays out a new folder and key.
			TestFolder.RemoveGame();
			Assert.False(logic.CheckZeroHour());
			TestFolder.SetUpGame("1.03");
			Assert.False(logic.CheckZeroHour());
			TestFolder.SetUpGame("1.04");
			Assert.True(logic.CheckZeroHour());
		}

		[Fact]
		public void CleanGameDirBacksUpOnlyForeignArchives()
		{
			InstallSampleMods("alpha.zip");
			// Renaming the .Mod file to .big makes the installed mod look active; ZHAI.big and
			// Extra.big are archives the engine did not install.
			File.Move(game + "AlphaStrike.Mod", game + "AlphaStrike.big");
			File.WriteAllText(game + "ZHAI.big", "");
			File.WriteAllText(game + "Extra.big", "");

			logic.CleanGameDir();

			// The installed mod, the INIZH and W3DZH archives and ZHAI.big stay in place; only
			// Extra.big is moved into backup in the program folder.
			Assert.Equal(new[] { "AlphaStrike.big", "INIZH.big", "W3DZH.big", "ZHAI.big" }, Sorted(Directory.GetFiles(game, "*.big")));
			Assert.True(File.Exists(Path.Combine(programDir, "backup", "Extra.big")));
		}

		[Fact]
		public void NavigateToAModNotInTheIndexFails()
		{
			Exception ex = Assert.Throws<Exception>(() => logic.Navigate("Ghost"));
			Assert.Equal("Ghost - No mod by such name", ex.Message);
		}

		/// <summary>
		/// Replaces each path with its file name in place, then sorts ordinally so the order is by
		/// character code and does not depend on culture.
		/// </summary>
		private static string[] Sorted(string[] paths)
		{
			for (int i = 0; i < paths.Length; i++)
				paths[i] = Path.GetFileName(paths[i]);
			Array.Sort(paths, StringComparer.Ordinal);
			return paths;
		}
	}
}
