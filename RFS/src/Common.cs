/*
 * Status values shared by transfer code and the engine; the engine maps the upper-case values it
 * receives onto the mixed-case ones it raises.
 */
namespace Common
{
	public enum ConnectionStatusEnum
	{
		TERMINATED,
		LOGGING_IN,
		CONNECTED,
		DISCONNECTING,
		NOT_CONNECTED,
		DATA_START,
		DATA_TRANSFERRING,
		Closed,
		Connecting,
		Receiving
	}

	public enum TransferStatusEnum
	{
		EMPTY,
		STARTED,
		IN_PROGRESS,
		COMPLETED,
		Start,
		Progress,
		End,
		Completed,
		CompletedOk,
		Finished
	}
}
