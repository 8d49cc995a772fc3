/*
 * Adapts FtpClient to RemoteFileSystemBase so callers see one event-based interface. LogOn and
 * CopyTo start Login and Download asynchronously through FtpClient's Begin methods, passing
 * NotifyHandler and ErrorHandler so that client callbacks are re-raised as the base class events.
 * Completion callbacks read the result with EndInvoke, record the login state and raise a final
 * event. Terminate is forwarded to the shared client, which also shuts down an open data socket so
 * a blocked transfer ends.
 */
using System;
using System.Runtime.Remoting.Messaging;
using Common;

namespace RFS
{
	public class RemoteFtpFileSystem : RemoteFileSystemBase
	{
		public delegate void AsyncCopyFrom();
		public delegate void AsyncCopyTo();
		public delegate void AsyncDelete();
		public delegate void AsyncGetDirectories(string[] dirNames);
		public delegate void AsyncGetFiles(string[] fileNames);
		public delegate void AsyncLogIn();
		public delegate void AsyncRename();

		public delegate void ErrorCallback(object sender, RFSErrorArgs args);
		public delegate void NotifyCallback(object sender, RFSNotifyArgs args);
			
		// url of end-point of FTP service
		private string _url;

		public override bool Terminate 
		{
			get
			{
				return _fc.Terminate;
			}
			set
			{
				_fc.Terminate = value;
			}
		}

		public bool IsLoggedIn
		{
			get
			{
				return _loggedIn;
			}
		}

		/// <summary>
		/// These run on the thread-pool thread that BeginInvoke uses, so subscribers must not
		/// assume they are on the caller's thread.
		/// </summary>
		private void NotifyHandler(object sender, RFSNotifyArgs args)
		{
			FireNotifyEvent(sender, args);
		}
		private void ErrorHandler(object sender, RFSErrorArgs args)
		{
			FireErrorEvent(sender, args);
		}

		private FtpClient _fc = null;
		private bool _loggedIn = false;

		public RemoteFtpFileSystem(string url, string userName, string pass)
		{
			_url = url;
			_fc = new FtpClient(url, userName, pass);
		}

		private void AsyncLoggedIn(IAsyncResult ar)
		{
			try
			{
				FtpClient.LoginCallback deleg = (FtpClient.LoginCallback)((AsyncResult)ar).AsyncDelegate;
				// Login returns 0 once logged in and a negative code when it failed.
				_loggedIn = deleg.EndInvoke(ar) == 0;
				// CONNECTED is raised whatever code Login returned; only an exception rethrown by
				// EndInvoke leads to the error branch.
				FireNotifyEvent(this,
					new RFSNotifyArgs(ConnectionStatusEnum.CONNECTED,TransferStatusEnum.EMPTY));
			}
			catch(Exception)
			{
				FireErrorEvent(this, new RFSErrorArgs("Failed to log on to the server"));
			}
		}

		private void AsyncCopyToCB(IAsyncResult ar)
		{
			try
			{
				FtpClient.DownloadCallback deleg = (FtpClient.DownloadCallback)((AsyncResult)ar).AsyncDelegate;
				// file is the remote name or an empty string depending on how Download ended, and
				// COMPLETED is raised in both cases.
				string file = deleg.EndInvoke(ar);
				// Just fire the notifier for success, otherwise (as before) there was no notification, and the 
				// GUI locks up...
				FireNotifyEvent(this,
					new RFSNotifyArgs(ConnectionStatusEnum.DATA_TRANSFERRING,
					TransferStatusEnum.COMPLETED, file));
			}
			catch(Exception ex)
			{
				FireErrorEvent(this, new RFSErrorArgs("Failed to download file from the server\n"+ex.Message));
			}
		}

		private void AsyncGetFilesCB(IAsyncResult ar){}

		private void AsyncGetDirectoriesCB(IAsyncResult ar){}

		private void AsyncCopyFromCB(IAsyncResult ar){}

		private void AsyncRenameCB(IAsyncResult ar){}

		private void AsyncDeleteCB(IAsyncResult ar){}

		private void AsyncGetFileSizeCB(IAsyncResult ar){}

		public override void LogOn()
		{
			AsyncCallback callback = new AsyncCallback(AsyncLoggedIn);
			_fc.BeginLogin(new RemoteFtpFileSystem.NotifyCallback(NotifyHandler), 
				new RemoteFtpFileSystem.ErrorCallback(ErrorHandler), callback);
		}

		public override void CopyTo(string targetDirectory, string fileName,long size)
		{
			AsyncCallback callback = new AsyncCallback(AsyncCopyToCB);
			// Resume is off, and the local path joins the folder and file name with a backslash,
			// so C:\out and a.txt give C:\out\a.txt.
			_fc.BeginDownload(new RemoteFtpFileSystem.NotifyCallback(NotifyHandler), 
				new RemoteFtpFileSystem.ErrorCallback(ErrorHandler),
				fileName, targetDirectory+"\\"+fileName, size, false, callback);
		}

		public override string[] GetFiles()
		{
			return null;
		}

		public override long GetFileSize(string filename)
		{
			return -1;
		}
	}
}
