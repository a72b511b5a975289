/*
 * Stores a rendering intent as a UTF-8 name, built from a ColorRenderingIntent, a string or raw
 * bytes. A default instance holds null, and GetIntent reports RelativeColorimetric for it.
 * Equality, hashing and ToString therefore treat a default instance the same as one built from
 * that intent.
 */
using System;
using System.Diagnostics;

#nullable disable
internal struct RenderingIntentValue : IEquatable<RenderingIntentValue>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Utf8Sequence _value;

  internal RenderingIntentValue(Utf8Sequence value) => this._value = value;

  public RenderingIntentValue(ColorRenderingIntent intent)
    : this(EnumConverter.ToUtf8<ColorRenderingIntent>(intent))
  {
  }

  public RenderingIntentValue(string name)
    : this(Utf8Sequence.FromString(name))
  {
  }

  internal Utf8Sequence GetIntent() => this._value ?? EnumConverter.ToUtf8<ColorRenderingIntent>(ColorRenderingIntent.RelativeColorimetric);

  public override string ToString() => this.GetIntent().ToString();

  public bool Equals(RenderingIntentValue a) => this.GetIntent().Equals(a.GetIntent());

  public override bool Equals(object obj) => obj is RenderingIntentValue other && this.Equals(other);

  public override int GetHashCode() => this.GetIntent().GetHashCode();

  public static bool operator ==(RenderingIntentValue a, RenderingIntentValue b) => a.Equals(b);

  public static bool operator !=(RenderingIntentValue a, RenderingIntentValue b) => !(a == b);
}
