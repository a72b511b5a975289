using System;
using System.Runtime.Serialization;

namespace GemBox.Email
{
	/// <summary>
	/// The exception that is thrown when the limit of the free version is reached.
	/// </summary>
	[Serializable]
	public sealed class FreeLimitReachedException : Exception
	{
		/// <summary>
		/// Every constructor is internal, so only this library can raise the exception, while
		/// callers can still catch it.
		/// </summary>
		internal FreeLimitReachedException() { }

		internal FreeLimitReachedException(string message) : base(message) { }

		internal FreeLimitReachedException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Needed so the exception can be rebuilt when it is deserialized; being private, it is
		/// reached only through serialization.
		/// </summary>
		private FreeLimitReachedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
