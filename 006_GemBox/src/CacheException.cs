/*
 * Exception whose default message comes from a resource string; the second constructor rebuilds it
 * from serialization data.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class CacheException : Exception
{
	public CacheException() : base(ResourceStrings.GetString(-1865397992)) { }
	CacheException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
