/*
 * Curve-set value holding an array of unsigned 64-bit integers, with equality by content. Two
 * instances are equal when the base parts agree and the arrays have the same length and the same
 * elements in order.
 */
using System;

internal sealed class UInt64ArrayValue : CurveSetBase, System.IEquatable<UInt64ArrayValue>
{
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   private readonly ulong[] values;

   public UInt64ArrayValue(ulong[] values)
      : this(values, FixedDataKind.Unknown)
   {
   }

   public UInt64ArrayValue(ulong[] values, FixedDataKind kind)
       : base(CurveKind.UInt64Array, kind)
   {
      // A null array throws ArgumentNullException. The array reference is stored as given, so
      // later changes the caller makes to it show through GetValues.
      this.values = values ?? throw new System.ArgumentNullException(ResourceStrings.GetString(-1865157564));
   }

   public ulong[] GetValues()
   {
      return values;
   }

   public override bool Equals(CurveSetBase other)
   {
      if (!(other is UInt64ArrayValue value))
      {
         return false;
      }
      return Equals(value);
   }

   public bool Equals(UInt64ArrayValue other)
   {
      if (other == null)
      {
         return false;
      }
      if ((object)this == (object)other)
      {
         return true;
      }
      // SequenceEqual on spans checks the length and then each element, so [1,2] and [1,2,0] are
      // unequal.
      return base.Equals(other) && GetValues().AsSpan().SequenceEqual(other.GetValues().AsSpan());
   }

   public override bool Equals(object obj)
   {
      if (!(obj is UInt64ArrayValue value))
      {
         return false;
      }
      return Equals(value);
   }

   public override int GetHashCode()
   {
      // The hash combines agoa() with the values array through HashCombiner.Of.
      return HashCombiner.Of(agoa(), GetValues());
   }
}
