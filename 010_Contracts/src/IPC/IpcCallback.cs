using System.IO.Pipes;

namespace Contracts.IPC
{
	/// <summary>
	///	Interface for the following scenario:
	///	Client(s) asynchronously connect to peer(s) using BeginWaitForConnection
	///	...and the objects that begin here have an begin wait handle.
	///	at some point, they timeout, and we need a state object associated with the state of the client
	///	handshake
	/// </summary>
	public interface IpcCallback
	{
		/// <summary>
		/// The state set through out here is passed back to the disconnect and message callbacks
		/// for the same pipe.
		/// </summary>
		void OnAsyncConnect(PipeStream pipe, out object state);
		void OnAsyncDisconnect(PipeStream pipe, object state);
		/// <summary>
		/// Only the first 'bytes' entries of data hold the message.
		/// </summary>
		void OnAsyncMessage(PipeStream pipe, byte[] data, int bytes, object state);
	}

	/// <summary>
	/// Keeps a pipe together with its callback state and buffer.
	/// </summary>
	internal struct IpcPipeData
	{
		public PipeStream pipe;
		public object state;
		public byte[] data;
	}


}
