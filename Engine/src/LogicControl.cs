/*
 * Engine facade that the forms call. It reads the mod index and the installed-mods list from XML
 * files, fetches files with RemoteFtpFileSystem, and copies mod zips into the game folder. It
 * switches mods on and off by renaming their .big files to and from .Mod before starting the game.
 * The game folder is read from a registry key named in Settings each time it is needed. Transfer
 * callbacks arrive in NotifyStatus and NotifyError, are mapped to engine statuses and are
 * re-raised synchronously on the context captured when the single instance was made. The lists
 * start empty until Refresh runs, and every install or uninstall rewrites the installed list at
 * once.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Common;
using RFS;

namespace Engine
{
	/// <summary>
	/// Its IRFSNotify methods are also the handlers that StartDownload attaches to each transfer's
	/// events.
	/// </summary>
	public class LogicControl : IRFSNotify
	{
		#region Private Variables
		/// <summary>
		/// Created on the first read of Instance and never reset.
		/// </summary>
		private static LogicControl _instance = null;
		/// <summary>
		/// Whichever thread first reads Instance decides where events are raised; on a thread with
		/// no context this is null and handlers run on the notifying thread.
		/// </summary>
		private SynchronizationContext _context;
		private Settings _settings;
		/// <summary>
		/// Index entries, looked up by display name, and replaced as a whole by Refresh.
		/// </summary>
		private FileList _fileList = new FileList();
		/// <summary>
		/// One FileList per installed mod, each FileData carrying the mod name as its DisplayName.
		/// </summary>
		private InstalledList _installedList = new InstalledList();
		/// <summary>
		/// The latest transfer, kept so AbortDownload can reach it; null until the first download.
		/// </summary>
		private RemoteFileSystemBase _remoteFileSystem = null;
		#endregion

		#region Events
		public event EngineErrorEvent ErrorEvent;
		public event EngineConnectionEvent ConnectionStatusEvent;
		public event EngineTransferEvent TransferStatusEvent;
		#endregion

		#region Constructor(s)
		/// <summary>
		/// RFS notifies on worker threads, so the events are raised through the context of the
		/// thread that made the instance (the UI thread), when there is one, and the worker waits
		/// until each handler returns.
		/// </summary>
		private LogicControl()
		{
			_context = SynchronizationContext.Current;
			_settings = new Settings(@".\settings.dat");
		}
		#endregion

		#region Public Properties
		public static LogicControl Instance
		{
			get
			{
				// The first caller's thread supplies the SynchronizationContext, so the first read
				// should happen on the UI thread.
				if (_instance == null)
				{
					_instance = new LogicControl();
				}
				return _instance;
			}
		}

		public Settings Settings
		{
			get { return _settings; }
		}
		#endregion

		#region IRFSNotify
		public void NotifyError(object sender, RFSErrorArgs e)
		{
			Raise(delegate
			{
				if (ErrorEvent != null)
					ErrorEvent(this, new EngineErrorArgs(e.ErrorMsg));
			});
		}

		public void NotifyStatus(object sender, RFSNotifyArgs e)
		{
			// Connection and transfer statuses are mapped independently, so one notification can
			// raise both events, connection first; CONNECTED and DISCONNECTING raise no connection
			// event.
			switch (e.ConnectionStatus)
			{
				case ConnectionStatusEnum.LOGGING_IN:
					RaiseConnection(ConnectionStatusEnum.Connecting);
					break;
				case ConnectionStatusEnum.DATA_START:
				case ConnectionStatusEnum.DATA_TRANSFERRING:
					RaiseConnection(ConnectionStatusEnum.Receiving);
					break;
				case ConnectionStatusEnum.NOT_CONNECTED:
				case ConnectionStatusEnum.TERMINATED:
					RaiseConnection(ConnectionStatusEnum.Closed);
					break;
			}

			switch (e.TransferStatus)
			{
				case TransferStatusEnum.STARTED:
					RaiseTransfer(new EngineTransferArgs(TransferStatusEnum.Start, e.InfoString, e.Size));
					break;
				case TransferStatusEnum.IN_PROGRESS:
					RaiseTransfer(new EngineTransferArgs(TransferStatusEnum.Progress, e.InfoString, e.Size));
					break;
				case TransferStatusEnum.COMPLETED:
					// Completion of the index file is reported as Finished and of any other file
					// as End, so listeners can tell an index update from a mod download.
					if (e.InfoString == _settings.IndexFileName)
						RaiseTransfer(new EngineTransferArgs(TransferStatusEnum.Finished, e.InfoString));
					else
						RaiseTransfer(new EngineTransferArgs(TransferStatusEnum.End, e.InfoString));
					break;
			}
		}
		#endregion

		#region Public Methods
		public void Refresh()
		{
			// The list is replaced before reading, so if the index cannot be parsed ReadTable
			// throws, the engine is left listing no mods, and the installed list keeps its
			// previous contents.
			_fileList = new FileList();
			foreach (DataRow row in ReadTable(_settings.IndexFile).Rows)
			{
				_fileList.Add(new FileData(row["file"].ToString(), row["name"].ToString(), Convert.ToInt64(row["size"]), row["link"].ToString()));
			}

			_installedList = new InstalledList();
			foreach (DataRow row in ReadTable(_settings.InstalledFile).Rows)
			{
				// Rows are grouped by name: the first row of a name creates that mod's list and
				// later rows with the same name join it in file order.
				FileList modFiles = _installedList[row["name"].ToString()];
				if (modFiles == null)
				{
					modFiles = new FileList();
					_installedList.AddList(modFiles);
				}
				modFiles.Add(new FileData(row["file"].ToString(), row["name"].ToString(), Convert.ToInt64(row["size"])));
			}
		}

		public string[] GetDisplayList()
		{
			string[] names = new string[_fileList.Length];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = _fileList[i].DisplayName;
			}
			return names;
		}

		public string[] GetInstalledModList()
		{
			string[] names = new string[_installedList.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// The integer indexer yields the mod name at that position.
				names[i] = _installedList[i];
			}
			return names;
		}

		public bool IsModInstalled(string name)
		{
			return _installedList[name] != null;
		}

		public void DownloadIndex()
		{
			// The index is fetched by name with size 0, and its completion is later raised as
			// Finished rather than End.
			StartDownload(_settings.IndexFileName, 0);
		}

		public void Download(string name)
		{
			// Looks the entry up by display name, then fetches its file name with the size the
			// index gives.
			FileData fd = _fileList[name];
			StartDownload(fd.Filename, fd.Size);
		}

		public void AbortDownload()
		{
			if (_remoteFileSystem != null)
			{
				// Only flags the latest transfer; how it stops is up to the transfer object.
				// Before any download this does nothing.
				_remoteFileSystem.Terminate = true;
			}
		}

		/// <summary>
		/// Copies the zip's entries into the game folder, leaving its .big files inactive (.Mod),
		/// and records them in installed.ml under the mod's name in the index.
		/// </summary>
		public void InstallModFile(string fileName)
		{
			// Read first, so a missing game key throws before the archive is opened.
			string gameDir = GameDir;
			// Resolved against the current directory, where StartDownload saves downloads.
			RemoteZipFileSystem zip = new RemoteZipFileSystem(Path.Combine(Directory.GetCurrentDirectory(), fileName));
			string[] entries = zip.GetFiles();
			if (entries == null)
			{
				throw new Exception("File: " + fileName + " is not a mod archive");
			}

			// Falls back to the file name: "AlphaStrike.zip" with no index entry becomes the mod
			// "AlphaStrike".
			string name = _fileList.GetDisplayFromFile(fileName);
			if (name == null)
			{
				name = Path.GetFileNameWithoutExtension(fileName);
			}

			FileList modFiles = new FileList();
			foreach (string entry in entries)
			{
				long size = zip.GetFileSize(entry);
				// Entries are copied under their own names, so a .big file lands active until
				// SetModActive below renames it to .Mod.
				zip.CopyTo(gameDir, entry, size);
				modFiles.Add(new FileData(entry, name, size));
			}
			SetModActive(gameDir, modFiles, false);

			// Removing first makes a reinstall replace the earlier record instead of adding a
			// second list with the same name.
			_installedList.RemoveMod(name);
			_installedList.AddList(modFiles);
			SaveInstalledList();
		}

		public void UnInstallMod(string name)
		{
			FileList modFiles = _installedList[name];
			if (modFiles != null)
			{
				string gameDir = GameDir;
				// Both the active and the .Mod name are deleted because a file may be in either
				// state; deleting a missing file does not throw.
				foreach (FileData fd in modFiles.Files)
				{
					File.Delete(gameDir + fd.Filename);
					File.Delete(gameDir + fd.Filename.Replace(".big", ".Mod"));
				}
			}
			// Runs even for a name that was not installed, rewriting the file unchanged.
			_installedList.RemoveMod(name);
			SaveInstalledList();
		}

		/// <summary>
		/// Activates the named mod's files and deactivates every other mod's, then starts the game;
		/// with no name no mod is active.
		/// </summary>
		public void Play(string name)
		{
			string gameDir = GameDir;
			foreach (FileList modFiles in _installedList.RawData)
			{
				// Assumes every recorded mod has at least one file; only the list whose name
				// equals name is activated, so a null or unknown name deactivates all of them.
				SetModActive(gameDir, modFiles, modFiles[0].DisplayName == name);
			}

			ProcessStartInfo info = new ProcessStartInfo(gameDir + "generals.exe");
			info.WorkingDirectory = gameDir;
			// Returns once the game is launched; the mods stay switched until the next Play.
			Process.Start(info);
		}

		public void Navigate(string name)
		{
			// The index's link is passed to the shell, which opens it with its default handler.
			Process.Start(_fileList[name].Link);
		}

		public bool CheckZeroHour()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(_settings.GameRegKey);
			object version = key == null ? null : key.GetValue("Version");
			// A missing key or Version value fails the check; otherwise 0x00010003 fails while
			// 0x00010004 and 0x00020000 pass.
			return version != null && Convert.ToInt32(version) >= 0x00010004;
		}

		/// <summary>
		/// Moves the .big files that are neither the game's own, nor ZHAI.big, nor an installed
		/// mod's into the program folder's backup folder.
		/// </summary>
		public void CleanGameDir()
		{
			string backupDir = Path.Combine(Directory.GetCurrentDirectory(), "backup");
			Directory.CreateDirectory(backupDir);
			// Only *.big names are matched, so inactive .Mod files are never moved.
			foreach (string path in Directory.GetFiles(GameDir, "*.big"))
			{
				string file = Path.GetFileName(path);
				// Keeps names ending in ZH.big (such as INIZH.big), ZHAI.big, and any file listed
				// by an installed mod.
				if (file.EndsWith("ZH.big") || file == "ZHAI.big" || IsModFile(file))
					continue;
				string target = Path.Combine(backupDir, file);
				// File.Move throws when the target exists, so an older backup of the same name is
				// replaced.
				if (File.Exists(target))
					File.Delete(target);
				File.Move(path, target);
			}
		}

		public string[] CopyToMTFolder(string[] paths)
		{
			string[] names = new string[paths.Length];
			for (int i = 0; i < paths.Length; i++)
			{
				names[i] = Path.GetFileName(paths[i]);
				// Overwrites a same-named file in the current directory; bare names are returned
				// in input order.
				File.Copy(paths[i], Path.Combine(Directory.GetCurrentDirectory(), names[i]), true);
			}
			return names;
		}
		#endregion

		#region Private Methods
		private void Raise(SendOrPostCallback callback)
		{
			// Send blocks until the callback has run on the context's thread, so the notifying
			// worker waits for every handler.
			if (_context != null)
				_context.Send(callback, null);
			else
				callback(null);
		}

		private void RaiseConnection(ConnectionStatusEnum status)
		{
			Raise(delegate
			{
				// The null check runs inside the callback, so the handlers subscribed at delivery
				// time are the ones called.
				if (ConnectionStatusEvent != null)
					ConnectionStatusEvent(this, new EngineConnectionArgs(status));
			});
		}

		private void RaiseTransfer(EngineTransferArgs args)
		{
			Raise(delegate
			{
				if (TransferStatusEvent != null)
					TransferStatusEvent(this, args);
			});
		}

		private void StartDownload(string fileName, long size)
		{
			// Each download opens a new connection with the current FTP settings, so edited
			// settings apply to the next download.
			RemoteFtpFileSystem ftp = new RemoteFtpFileSystem(_settings.FtpUrl, _settings.FtpUserName, _settings.FtpPassword);
			ftp.NotifyErrorEvent += new RFSErrorEvent(NotifyError);
			ftp.NotifyStatusEvent += new RFSNotifyEvent(NotifyStatus);
			_remoteFileSystem = ftp;
			ftp.CopyTo(Directory.GetCurrentDirectory(), fileName, size);
		}

		private string GameDir
		{
			get
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(_settings.GameRegKey);
				if (key == null)
				{
					throw new Exception("Command and Conquer Generals Zero Hour is not installed");
				}
				// Callers append file names to this by plain concatenation, so the value must end
				// with a separator; a key without the value gives null.
				return (string)key.GetValue("InstallPath");
			}
		}

		/// <summary>
		/// An installed mod's .big files are active under their own name and inactive as .Mod.
		/// </summary>
		private void SetModActive(string gameDir, FileList modFiles, bool active)
		{
			foreach (FileData fd in modFiles.Files)
			{
				// Non-.big entries, such as scripts, keep their name in both states.
				if (!fd.Filename.EndsWith(".big"))
					continue;
				string activeFile = gameDir + fd.Filename;
				// Replace changes every ".big" in the name, so "Alpha.big" becomes "Alpha.Mod".
				string inactiveFile = gameDir + fd.Filename.Replace(".big", ".Mod");
				string from = active ? inactiveFile : activeFile;
				string to = active ? activeFile : inactiveFile;
				// A file missing under its from-name is skipped, so repeating the same flag
				// changes nothing; an existing target is deleted because File.Move would throw.
				if (File.Exists(from))
				{
					if (File.Exists(to))
						File.Delete(to);
					File.Move(from, to);
				}
			}
		}

		private bool IsModFile(string file)
		{
			foreach (FileList modFiles in _installedList.RawData)
			{
				// A name matches if any installed mod lists it; -1 is taken to mean the name is
				// not listed.
				if (modFiles.GetFileSize(file) != -1)
					return true;
			}
			return false;
		}

		private static DataTable ReadTable(string file)
		{
			DataSet dataSet = new DataSet();
			if (File.Exists(file))
			{
				// ReadSchema applies the inline schema that SaveInstalledList writes, so size
				// reads back as a long; input that is not such XML makes ReadXml throw.
				dataSet.ReadXml(file, XmlReadMode.ReadSchema);
			}
			// A missing file, or one with no tables, yields an empty table and so an empty list.
			return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable();
		}

		private void SaveInstalledList()
		{
			// The column names match those Refresh reads back, and there is no link column.
			DataTable table = new DataTable("mod");
			table.Columns.Add("name", typeof(string));
			table.Columns.Add("file", typeof(string));
			table.Columns.Add("size", typeof(long));
			foreach (FileList modFiles in _installedList.RawData)
			{
				foreach (FileData fd in modFiles.Files)
				{
					table.Rows.Add(new object[] { fd.DisplayName, fd.Filename, fd.Size });
				}
			}
			DataSet dataSet = new DataSet("installed");
			dataSet.Tables.Add(table);
			// Overwrites the whole file with every installed mod's files.
			dataSet.WriteXml(_settings.InstalledFile, XmlWriteMode.WriteSchema);
		}
		#endregion
	}
}
