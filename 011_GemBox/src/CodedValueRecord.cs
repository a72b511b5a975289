/// <summary>
/// Holds one unsigned 32-bit value after the header that RecordBase handles, with the constructor
/// giving the base the two header descriptors (defaults 74 and 4u). ReadBody and WriteBody move
/// only that value, while CreateDefault and Clone set the header and the value through the setters.
/// </summary>
internal sealed class CodedValueRecord : RecordBase<CodedValueRecord>
{
   #region Static
   private static readonly FieldDescriptor<ushort>.Descriptor RecordTypeDescriptor = new(StringTable.GetString(-1060855130), 74);
   private static readonly FieldDescriptor<uint>.Descriptor ReservedDescriptor = new(StringTable.GetString(-1060905710), 4u);
   #endregion

   uint value;

   public uint GetValue() => this.value;
   public void SetValue(uint value) => this.value = value;

   public CodedValueRecord() : base(RecordTypeDescriptor, ReservedDescriptor) { }

   protected override void ReadBody(ExtendedBinaryReader reader) => this.SetValue(reader.ReadUInt32());
   protected override void WriteBody(RecordWriter writer) => writer.Write(this.GetValue());

   public static CodedValueRecord CreateDefault()
   {
      var record = new CodedValueRecord();
      record.SetRecordType(RecordTypeDescriptor.GetDefaultValue());
      record.SetReservedValue(ReservedDescriptor.GetDefaultValue());
      record.SetValue(4u);
      return record;
   }

   public override CodedValueRecord Clone()
   {
      // Builds a fresh record and copies the type, reserved and value fields into it one by one
      // through the setters.
      var record = new CodedValueRecord();
      record.SetRecordType(this.GetRecordType());
      record.SetReservedValue(this.GetReservedValue());
      record.SetValue(this.GetValue());
      return record;
   }
}
