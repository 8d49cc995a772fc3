/*
 * Contract for receiving error and status notifications from a remote file source.
 */
namespace RFS
{
	public interface IRFSNotify
	{
		void NotifyError(object sender, RFSErrorArgs e);

		void NotifyStatus(object sender, RFSNotifyArgs e);
	}
}
