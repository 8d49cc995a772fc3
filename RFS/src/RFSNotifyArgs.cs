/*
 * Immutable event data for status notifications, holding a connection state, a transfer state, an
 * optional text and an optional size. Constructors that omit the text store null, and constructors
 * that omit the size store -1, so listeners can tell unset values apart.
 */
using System;
using Common;

namespace RFS
{
	public class RFSNotifyArgs : EventArgs
	{
		private TransferStatusEnum		_transStat;
		private string					_infoStr;
		/// <summary>
		/// The meaning depends on the event: FtpClient passes a value derived from the expected
		/// file size at DATA_START and each received chunk's length during DATA_TRANSFERRING.
		/// </summary>
		private Int64					_size;
		private ConnectionStatusEnum	_connStat;

		public RFSNotifyArgs(ConnectionStatusEnum connStat, TransferStatusEnum transStat,
			string infoStr, Int64 size)
		{
			_connStat = connStat;
			_transStat = transStat;
			_infoStr = infoStr;
			_size = size;
		}

		public RFSNotifyArgs(ConnectionStatusEnum connStat, TransferStatusEnum transStat)
		{
			_connStat = connStat;
			_transStat = transStat;
			_infoStr = null;
			_size = -1;
		}

		public RFSNotifyArgs(ConnectionStatusEnum connStat, TransferStatusEnum transStat, Int64 size)
		{
			_connStat = connStat;
			_transStat = transStat;
			_infoStr = null;
			_size = size;
		}

		public RFSNotifyArgs(ConnectionStatusEnum connStat, TransferStatusEnum transStat, string infoStr)
		{
			_connStat = connStat;
			_transStat = transStat;
			_infoStr = infoStr;
			_size = -1;
		}

		public ConnectionStatusEnum ConnectionStatus
		{
			get{return _connStat;}
		}

		public string InfoString
		{
			get{return _infoStr;}
		}

		public Int64 Size
		{
			get{return _size;}
		}

		public TransferStatusEnum TransferStatus
		{
			get{return _transStat;}
		}
	}
}
