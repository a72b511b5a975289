/*
 * A serializable exception type that adds no state. Each constructor forwards to
 * CacheExceptionBase: the message-only one with a null inner exception, and the protected one for
 * deserialization.
 */
using System;
using System.Runtime.Serialization;


[Serializable]
internal sealed class ProcessingException2 : CacheExceptionBase
{
  public ProcessingException2()
  {
  }

  protected ProcessingException2(SerializationInfo info, StreamingContext context)
    : base(info, context)
  {
  }

  public ProcessingException2(string message)
    : base(message, (Exception) null)
  {
  }

  public ProcessingException2(string message, Exception inner)
    : base(message, inner)
  {
  }
}
