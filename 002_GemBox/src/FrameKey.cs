/*
 * Key that pairs an arbitrary payload object with an unsigned sequence number and compares by
 * value. Two keys match only when their runtime-type marker, their payloads (by the payload's own
 * Equals) and their sequences all match. The hash combines the same three values. Both fields have
 * public setters, so changing one on a key already stored in a hash-based collection changes its
 * hash. Clone goes through the protected copy constructor, and ToString wraps the two field values
 * in resource strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
internal sealed class FrameKey : RecordBase, System.IEquatable<FrameKey>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private object payload;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private uint sequence;
  public FrameKey(object payload, uint sequence)
  {
    this.SetPayload(payload);
    this.SetSequence(sequence);
  }
  /// <summary>
  /// Shallow copy: the clone shares the same payload object.
  /// </summary>
  protected FrameKey(FrameKey original)
  {
    this.payload = original.payload;
    this.sequence = original.sequence;
  }
  protected System.Type GetRuntimeType()
  {
    return typeof(FrameKey);
  }
  public object GetPayload()
  {
    return this.payload;
  }
  public void SetPayload(object payload)
  {
    this.payload = payload;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public uint GetSequence()
  {
    return this.sequence;
  }
  public void SetSequence(uint sequence)
  {
    this.sequence = sequence;
  }
  public static FrameKey Create(System.IO.Stream stream, object payload, uint sequence)
  {
    return new FrameKey(payload, sequence);
  }
  public void Apply(RenderState4 state)
  {
  }
  public void Write(System.IO.Stream stream)
  {
  }
  public override string ToString()
  {
    var builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898431702));
    builder.Append(ResourceStrings.ResolveString(1898437097));
    // AppendFields always returns true, so a space always precedes the closing brace.
    if (this.AppendFields(builder))
      builder.Append(' ');
    builder.Append('}');
    return builder.ToString();
  }
  protected bool AppendFields(System.Text.StringBuilder builder)
  {
    // Throws InsufficientExecutionStackException rather than overflowing the stack if the
    // payload's ToString leads back here deeply.
    System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
    builder.Append(ResourceStrings.ResolveString(1898432559));
    builder.Append(this.GetPayload());
    builder.Append(ResourceStrings.ResolveString(1898432605));
    builder.Append(this.GetSequence().ToString());
    return true;
  }
  public static bool operator !=(FrameKey left, FrameKey right)
  {
    return !(left == right);
  }
  /// <summary>
  /// The reference check covers two nulls and the same instance; a null left with a non-null right
  /// gives false.
  /// </summary>
  public static bool operator ==(FrameKey left, FrameKey right)
  {
    return (object)left == (object)right || (object)left != null && left.Equals(right);
  }
  public override int GetHashCode()
  {
    // Mixes type marker, payload and sequence in that order with the multiplier -1521134295; a
    // null payload contributes 0 through the default comparer.
    return (System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(this.GetRuntimeType()) * -1521134295 + System.Collections.Generic.EqualityComparer<object>.Default.GetHashCode(this.payload)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.sequence);
  }
  public override bool Equals(object obj)
  {
    return this.Equals(obj as FrameKey);
  }
  public bool Equals(FrameKey other)
  {
    // The type check makes equality depend on the marker returned by GetRuntimeType as well as on
    // both fields.
    return (object)this == (object)other || (object)other != null && this.GetRuntimeType() == other.GetRuntimeType() && System.Collections.Generic.EqualityComparer<object>.Default.Equals(this.payload, other.payload) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.sequence, other.sequence);
  }
  public FrameKey Clone()
  {
    return new FrameKey(this);
  }
}
