/*
 * Carries a connection status, with an optional info string and size, to handlers of
 * EngineConnectionEvent; each instance is read-only once built, and the constructors differ only
 * in which of the two optional values they fill.
 */
using System;

namespace Engine
{
	#region Delegate Defs
	public delegate void EngineConnectionEvent(object sender, EngineConnectionArgs e);
	#endregion
	public class EngineConnectionArgs
	{
		#region Private Variables
		private Common.ConnectionStatusEnum _connStat;
		private string _infoStr;
		private long _size;
		#endregion
		#region Constructor(s)
		public EngineConnectionArgs(Common.ConnectionStatusEnum connStat, string infoStr, long size)
		{
			_connStat = connStat;
			_infoStr = infoStr;
			_size = size;
		}
		/// <summary>
		/// Overloads without a size store -1 and overloads without a text store null, so those are
		/// the values Size and InfoMessage return when a value was not given.
		/// </summary>
		public EngineConnectionArgs(Common.ConnectionStatusEnum connStat, string infoStr)
		{
			_connStat = connStat;
			_infoStr = infoStr;
			_size = -1;
		}
		public EngineConnectionArgs(Common.ConnectionStatusEnum connStat, long size)
		{
			_connStat = connStat;
			_infoStr = null;
			_size = size;
		}
		public EngineConnectionArgs(Common.ConnectionStatusEnum connStat)
		{
			_connStat = connStat;
			_infoStr = null;
			_size = -1;
		}
		#endregion
		#region Public Properties
		public Common.ConnectionStatusEnum Status
		{
			get { return _connStat; }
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
