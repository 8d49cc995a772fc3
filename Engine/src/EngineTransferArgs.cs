/*
 * Carries a transfer status, with an optional info string and size, to handlers of
 * EngineTransferEvent, in the same shape as the connection event arguments; values are set only by
 * a constructor and exposed read-only.
 */
namespace Engine
{
	#region Delegate Defs
	public delegate void EngineTransferEvent(object sender, EngineTransferArgs e);
	#endregion
	public class EngineTransferArgs
	{	
		#region Private Variables
		private Common.TransferStatusEnum _transStat;
		private string _infoStr;
		private long _size;
		#endregion
		#region Constructor(s)
		public EngineTransferArgs(Common.TransferStatusEnum transStat, string infoStr, long size)
		{
			_transStat = transStat;
			_infoStr = infoStr;
			_size = size;
		}
		/// <summary>
		/// An omitted size is stored as -1 and an omitted text as null, which is what Size and
		/// InfoMessage return in that case.
		/// </summary>
		public EngineTransferArgs(Common.TransferStatusEnum transStat, string infoStr)
		{
			_transStat = transStat;
			_infoStr = infoStr;
			_size = -1;
		}
		public EngineTransferArgs(Common.TransferStatusEnum transStat, long size)
		{
			_transStat = transStat;
			_infoStr = null;
			_size = size;
		}
		public EngineTransferArgs(Common.TransferStatusEnum transStat)
		{
			_transStat = transStat;
			_infoStr = null;
			_size = -1;
		}
		#endregion
		#region Public Properties
		public Common.TransferStatusEnum Status
		{
			get { return _transStat; }
		}
		public long Size
		{
			get{ return _size;}
		}
		public string InfoMessage
		{
			get { return _infoStr; }
		}
		#endregion
	}
}
