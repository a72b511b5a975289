using System.Xml.Serialization;

namespace Contracts.Events
{
	/// <summary>
	/// Each EventData instance as an EventState.
	/// The multiple-threaded EventQueueManager that reads the EM_EVENTDATA table
	/// changes this value to ensure that each event is handles exactly once.
	/// </summary>
	public enum EventState
	{
		/// <summary>
		/// A stored event should pass from Queued to Processing and then end at Completed or
		/// Failed.
		/// </summary>
		Queued,
		Processing,
		Completed,
		Failed
	}
}
