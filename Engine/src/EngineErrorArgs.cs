/*
 * Wraps a single error message for handlers of EngineErrorEvent; the text is fixed at construction
 * and exposed read-only.
 */
using System;

namespace Engine
{
	#region Delegate Defs
	public delegate void EngineErrorEvent(object sender, EngineErrorArgs e);
	#endregion

	public class EngineErrorArgs
	{
		private string _errorMessage;
		public EngineErrorArgs(string errorMessage)
		{
			_errorMessage = errorMessage;
		}
		public string ErrorMessage
		{
			get { return _errorMessage; }
		}
	}
}
