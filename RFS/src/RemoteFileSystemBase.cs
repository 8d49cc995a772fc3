/*
 * Common base for remote file sources, with error and status events that subclasses raise through
 * the Fire methods; each Fire method does nothing when the event has no subscribers.
 */
namespace RFS
{
	public delegate void RFSErrorEvent(object sender, RFSErrorArgs e);
	public delegate void RFSNotifyEvent(object sender, RFSNotifyArgs e);
	
	public abstract class RemoteFileSystemBase
	{
		public event RFSErrorEvent NotifyErrorEvent;
		public event RFSNotifyEvent NotifyStatusEvent;

		public void FireErrorEvent(object sender, RFSErrorArgs e)
		{
			if(NotifyErrorEvent != null)
				NotifyErrorEvent(sender, e);
		}
		public void FireNotifyEvent(object sender, RFSNotifyArgs e)
		{
			if(NotifyStatusEvent != null)
				NotifyStatusEvent(sender, e);
		}

		public abstract bool Terminate 
		{
			get;
			set;
		}

		// Content directory, for zip archives it's the current zip file
		private string activeDirectory;
		public string ActiveDirectory
		{
			get{return activeDirectory;}
			set{activeDirectory = value;}
		}

		public abstract void LogOn();

		/// <summary>
		/// The FTP subclass forwards size to the download for progress reporting, while the zip
		/// subclass ignores it.
		/// </summary>
		public abstract void CopyTo(string targetDirectory, string fileName, long size);

		public abstract string[] GetFiles();

		public abstract long GetFileSize(string filename);
	}
}
