using System;
using System.Runtime.Serialization;

namespace GemBox.Document
{
	/// <summary>
	/// The exception that is thrown when trying to load or save a document without properly setting a license.
	/// </summary>
	public sealed class LicenseException : Exception
	{
		/// <summary>
		/// Constructors are internal, so only the library raises this exception.
		/// </summary>
		internal LicenseException() : base() { }
		internal LicenseException(string message) : base(message) { }
		internal LicenseException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Serialization constructor, used when the exception is deserialized.
		/// </summary>
		LicenseException(SerializationInfo info, StreamingContext ctx) : base(info, ctx) { }
	}
}
