/*
 * Pairs a PDF operator with its operand list. A null or empty operand list is stored as null, so
 * both compare and hash alike. GetTail returns the shared empty list in that case.
 */
using System.Diagnostics;

struct TypedValueChain : System.IEquatable<TypedValueChain> {
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  readonly PdfOperandList tail;
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  readonly PdfOperator head;
  public TypedValueChain (PdfOperator op, PdfOperandList operands) {
    head = op;
    // This normalization is what lets Equals and GetHashCode treat a null list and an empty list
    // as the same.
    tail = operands != null && operands.Count > 0 ? operands : null;
  }
  public readonly PdfOperator GetHead () {
    return head;
  }
  public PdfOperandList GetTail () {
    return tail ?? PdfOperandList.Empty;
  }
  public override string ToString () {
    PdfOperator op;
    if (tail == null) {
      op = GetHead ();
      return op.ToString ();
    }
    System.Text.StringBuilder builder = StringBuilderPool.Acquire (16);
    for (int i = 0, num = tail.Count; i < num; i ++) {
      // Each operand is followed by a space and the operator comes last. For example, operands a
      // and b with operator X give "a b X".
      builder.Append ((object)tail[i]).Append (' ');
    }
    builder.Append ((object)GetHead ());
    return StringBuilderPool.GetStringAndRelease (builder);
  }
  public bool Equals (TypedValueChain other) {
    // Operators must match first. Operands are then compared by count and then in order with
    // Equals, so the same operands in a different order are not equal.
    if (GetHead () != other.GetHead ()) {
      return false;
    }
    if (tail == null) {
      return other.tail == null;
    }
    if (other.tail == null || tail.Count != other.tail.Count) {
      return false;
    }
    for (int i = 0, num = tail.Count; i < num; i ++) {
      if (!tail[i].Equals ((object)other.tail[i])) {
        return false;
      }
    }
    return true;
  }
  public override bool Equals (object obj) {
    if (obj is TypedValueChain) {
      TypedValueChain other = (TypedValueChain)obj;
      return Equals (other);
    }
    return false;
  }
  public override int GetHashCode () {
    System.HashCode hash;
    hash = new System.HashCode ();
    // The hash mixes the operator's integer value with each operand's hash in order, which matches
    // the order that Equals checks.
    hash.Add<int> ((int)GetHead ());
    if (tail != null) {
      for (int i = 0, num = tail.Count; i < num; i ++) {
        hash.Add<int> (tail[i].GetHashCode ());
      }
    }
    return hash.ToHashCode ();
  }
}
