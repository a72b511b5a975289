/// <summary>
/// Stores an applied value and records its low three bits (13 gives 5) under FlagKey in NameIndex.
/// </summary>
internal sealed class BitFlagsWriter : CounterTableBase {
   public static string FlagKey = StringTable.bvwc(-1060749542);

   public override void ApplyValue(int value) {
      Value = value;
      NameIndex[FlagKey] = value & 7;

      if (DebugSettings.Enabled)
         System.Console.WriteLine(NameIndex);
   }
}
