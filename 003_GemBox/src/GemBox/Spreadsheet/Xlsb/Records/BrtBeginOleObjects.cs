namespace GemBox.Spreadsheet.Xlsb.Records
{
	/// <summary>
	/// Kept as raw bytes; its content is not parsed.
	/// </summary>
	internal class BrtBeginOleObjects : RawRecord
	{
		public const int Type = 0x027E;

		public override int TypeId => Type;

		public BrtBeginOleObjects(BReader reader) : base(reader) { }
	}
}
