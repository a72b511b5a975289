/*
 * Holds a list of unsigned 64-bit values. ValueEquals accepts scalars or arrays of other integer
 * types, converts each value to UInt64 and stores the result through SetValues. Negative signed
 * inputs become 0, and unsigned inputs are widened unchanged. GetSchema reports Long8 only when
 * some stored value does not fit in 32 bits.
 */
using System;

internal sealed class UlongListAdapter : ArrayValue<ulong>
{
   public UlongListAdapter(ByteSource source) : base(source)
   {
   }

   private UlongListAdapter(UlongListAdapter other) : base(other)
   {
   }

   public override DataTypeCode GetSchema()
   {
      // Null or empty values, or values that all fit in UInt32, give Long; a single value of
      // 4294967296 or more is enough for Long8.
      if (Values() != null)
      {
         foreach (System.UInt64 value in Values())
         {
            if (value > System.UInt32.MaxValue)
            {
               return DataTypeCode.Long8;
            }
         }
      }

      return DataTypeCode.Long;
   }

   public override System.Boolean ValueEquals(System.Object value)
   {
      // Once the base check fails, a supported value is stored and true is returned, so this call
      // replaces the adapter's values; unsupported types return false.
      if (base.ValueEquals(value))
      {
         return true;
      }

      if (value is System.Int32 valueInt32)
      {
         return SetSingle((System.UInt64)BitMath.Clamp(valueInt32, 0, System.Int32.MaxValue));
      }

      if (value is System.UInt32 valueUInt32)
      {
         return SetSingle(valueUInt32);
      }

      if (value is System.Int16 valueInt16)
      {
         return SetSingle((System.UInt64)BitMath.Clamp(valueInt16, 0, System.Int16.MaxValue));
      }

      if (value is System.UInt16 valueUInt16)
      {
         return SetSingle(valueUInt16);
      }

      if (value is System.Int64 valueInt64)
      {
         // For example, -5 is stored as 0 and 7 stays 7.
         return SetSingle((System.UInt64)(valueInt64 < 0L ? 0L : valueInt64));
      }

      if (value is System.Int64[] valueInt64Array)
      {
         // The CLR lets a UInt64[] pass an is long[] test, so the exact type picks the unsigned
         // overload; on the signed path a value of 2^63 or more would read as negative and be
         // stored as 0.
         return value.GetType() == typeof(System.UInt64[])
            ? SetArray((System.UInt64[])value)
            : SetArray(valueInt64Array);
      }

      if (value is System.Int32[] valueInt32Array)
      {
         // The same check for UInt32[]: 3000000000 would read as a negative Int32 and become 0 on
         // the signed path.
         return value.GetType() == typeof(System.UInt32[])
            ? SetArray((System.UInt32[])value)
            : SetArray(valueInt32Array);
      }

      // The same exact-type check keeps UInt16[] values above Int16.MaxValue intact.
      if (value is System.Int16[] valueInt16Array)
      {
         return value.GetType() == typeof(System.UInt16[])
            ? SetArray((System.UInt16[])value)
            : SetArray(valueInt16Array);
      }

      return false;
   }

   public override ElementRef CreateCopy()
   {
      // The copy is built through the private constructor, which hands this instance to the base
      // copy constructor.
      return new UlongListAdapter(this);
   }

   private System.Boolean SetSingle(System.UInt64 value)
   {
      // Wraps the single value in a one-element array and always reports success.
      SetValues(new System.UInt64[] { value });
      return true;
   }

   private System.Boolean SetArray(System.Int64[] values)
   {
      System.UInt64[] convertedArray = new System.UInt64[values.Length];

      for (int index = 0; index < values.Length; index++)
      {
         // Negative entries are stored as 0, and non-negative ones keep their value.
         convertedArray[index] = (System.UInt64)(values[index] < 0L ? 0L : values[index]);
      }

      SetValues(convertedArray);
      return true;
   }

   private System.Boolean SetArray(System.UInt64[] values)
   {
      SetValues(values);
      return true;
   }

   private System.Boolean SetArray(System.Int32[] values)
   {
      System.UInt64[] convertedArray = new System.UInt64[values.Length];

      for (int index = 0; index < values.Length; index++)
      {
         convertedArray[index] = (System.UInt64)BitMath.Clamp(values[index], 0, System.Int32.MaxValue);
      }

      SetValues(convertedArray);
      return true;
   }

   private System.Boolean SetArray(System.UInt32[] values)
   {
      System.UInt64[] convertedArray = new System.UInt64[values.Length];

      for (int index = 0; index < values.Length; index++)
      {
         convertedArray[index] = values[index];
      }

      SetValues(convertedArray);
      return true;
   }

   private System.Boolean SetArray(System.Int16[] values)
   {
      System.UInt64[] convertedArray = new System.UInt64[values.Length];

      for (int index = 0; index < values.Length; index++)
      {
         convertedArray[index] = (System.UInt64)BitMath.Clamp(values[index], 0, System.Int16.MaxValue);
      }

      SetValues(convertedArray);
      return true;
   }

   private System.Boolean SetArray(System.UInt16[] values)
   {
      System.UInt64[] convertedArray = new System.UInt64[values.Length];

      for (int index = 0; index < values.Length; index++)
      {
         convertedArray[index] = values[index];
      }

      SetValues(convertedArray);
      return true;
   }
}
