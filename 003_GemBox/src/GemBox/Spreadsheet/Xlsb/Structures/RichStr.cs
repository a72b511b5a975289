/*
 * A string with optional formatting runs and optional phonetic data. Two leading flag bits decide
 * which optional sections follow the main string, both when reading and when writing.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region RichStr

	internal class RichStr : Structure
	{
		#region Properties

		public bool IsRichStr { get; set; }

		public bool IsExtStr { get; set; }

		public string Str { get; set; }

		public IList<StrRun> StrRuns { get; } = new List<StrRun>();

		public string PhoneticsString { get; set; }

		public uint PhoneticCount { get; set; }

		public byte[] PhoneticRuns { get; set; }

		#endregion

		#region Constructors

		public RichStr(BReader reader)
		{
			this.IsRichStr = reader.ReadBit();
			this.IsExtStr = reader.ReadBit();
			reader.ReadBits(6); // G.
			this.Str = reader.ReadWideString();
			if (this.IsRichStr)
			{
				// Each run occupies 4 bytes (two 16-bit values), so cRun runs consume cRun times 4
				// bytes.
				uint cRun = reader.ReadUInt32();
				for (int i = 0; i < cRun; i++)
					this.StrRuns.Add(new StrRun(reader));
			}
			if (this.IsExtStr)
			{
				this.PhoneticsString = reader.ReadWideString();
				this.PhoneticCount = reader.ReadUInt32();
				// Phonetic runs are kept as raw bytes, 12 per run. For example, a count of 2 reads
				// 24 bytes. The checked cast throws OverflowException for counts whose int value
				// or byte total does not fit in an int.
				this.PhoneticRuns = reader.ReadBytes(checked((int)this.PhoneticCount * 12)); // 3 * 4 bytes (int32).
			}
		}

		public RichStr()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.WriteBit(this.IsRichStr);
			writer.WriteBit(this.IsExtStr);
			writer.WriteEmptyBits(6);
			writer.WriteWideString(this.Str);
			if (this.IsRichStr)
			{
				writer.Write(this.StrRuns.Count);
				foreach (StrRun run in this.StrRuns)
					run.Serialize(writer);
			}
			if (this.IsExtStr)
			{
				// Null phonetic fields are written as an empty string and no bytes. PhoneticCount
				// is written unchanged, so callers must keep it equal to PhoneticRuns.Length
				// divided by 12.
				writer.WriteWideString(this.PhoneticsString ?? "");
				writer.Write(this.PhoneticCount);
				writer.Write(this.PhoneticRuns ?? new byte[0]);
			}
		}
		#endregion
	}
	#endregion
}
