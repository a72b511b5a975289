/// <summary>
/// Immutable pair of value records built from one reader, start first with startFormat and end
/// second with endFormat; the getters return the stored records without rereading.
/// </summary>
internal readonly struct ClassPairValues {
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   readonly ValueRecord2 start;

   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   readonly ValueRecord2 end;

   public ClassPairValues(BinaryStreamReader reader, ValueFormat startFormat, ValueFormat endFormat) {
      start = new ValueRecord2(reader, startFormat);
      end = new ValueRecord2(reader, endFormat);
   }

   public ValueRecord2 GetStartPoint() => start;
   public ValueRecord2 GetEndPoint() => end;
}
