/*
 * Event data carrying a single read-only error message for error callbacks.
 */
using System;

namespace RFS
{
	public class RFSErrorArgs : EventArgs
	{
		private string _errorMsg;

		public RFSErrorArgs(string errorMsg)
		{
			_errorMsg = errorMsg;
		}

		public string ErrorMsg
		{
			get{return _errorMsg;}
		}
	}
}
