/*
 * Base for an externally stored resource that subclasses describe by URI, name and a DateTime
 * member, and open as a stream. Sources report themselves as not seekable by default, so
 * MakeSeekable wraps them in SourceWrapper2 unless a subclass overrides CanSeek2.
 */
using System;
using System.IO;

/// <summary> 
/// Represents externally stored resource.
/// </summary>
internal abstract class StreamSource2
{
  internal abstract Uri GetUri();
  internal abstract string GetName();
  internal abstract DateTime __n07f23511c80ca5a2faca97c6();
  internal abstract Stream OpenStream();

  protected StreamSource2()
  {
  }

  internal virtual bool CanSeek2()
  {
    return false;
  }

  internal virtual void SetWriteProtected(bool value)
  {
    if (value)
      throw new NotSupportedException();
  }

  internal StreamSource2 MakeSeekable()
  {
    if (!this.CanSeek2())
      return SourceWrapper2.Wrap(this);

    return this;
  }

  /// <inheritdoc/>
  public override string ToString()
  {
    return GetUri()?.ToString() ?? base.ToString();
  }
}
