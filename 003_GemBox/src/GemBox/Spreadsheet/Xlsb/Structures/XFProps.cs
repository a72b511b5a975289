/*
 * Reads two ignored bytes, then an unsigned 16-bit count and that many XFProp entries; Serialize
 * writes sixteen empty bits, the count and each entry in list order.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class XFProps : Structure
	{
		public IList<XFProp> Props { get; set; } = new List<XFProp>();

		public XFProps(BReader reader)
		{
			reader.ReadInt16();
			ushort count = reader.ReadUInt16();
			for (int i = 0; i < count; i++)
				this.Props.Add(new(reader));
		}

		public XFProps() { }

		public override void Serialize(BWriter writer)
		{
			writer.WriteEmptyBits(16);
			// The count is written as a ushort, so it can describe at most 65535 entries.
			writer.Write((ushort) this.Props.Count);
			foreach (XFProp prop in this.Props)
				prop.Serialize(writer);
		}
	}
}
