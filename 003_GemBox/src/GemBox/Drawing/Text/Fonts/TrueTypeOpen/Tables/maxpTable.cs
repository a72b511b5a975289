/*
 * Parses and re-emits a font table that holds a glyph count and, for one version value, thirteen
 * further 16-bit limit fields. Read and Write handle the fields in the same order, so a table that
 * is read and then written keeps its layout. The version value decides whether the thirteen extra
 * fields are present. Subsetting keeps a copy of every field unchanged.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
	using System.Collections.Generic;
	using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

	internal sealed class maxpTable : TrueTypeOpenFontTable
	{
		private int version;
		/// <summary>
		/// Unlike the other fields, numGlyphs is internal, so code outside this class can reach it.
		/// </summary>
		internal ushort numGlyphs;
		private ushort maxPoints;
		private ushort maxContours;
		private ushort maxCompositePoints;
		private ushort maxCompositeContours;
		private ushort maxZones;
		private ushort maxTwilightPoints;
		private ushort maxStorage;
		private ushort maxFunctionDefs;
		private ushort maxInstructionDefs;
		private ushort maxStackElements;
		private ushort maxSizeOfInstructions;
		private ushort maxComponentElements;
		private ushort maxComponentDepth;

		internal static TrueTypeOpenFontTable Create()
		{
			return new maxpTable();
		}

		public override uint TableTag
		{
			get { return 0x6D617870; }
		}

		protected override bool IsShareable
		{
			get { return true; }
		}

		internal override void Read(TrueTypeOpenReader reader, uint length)
		{
			// The version is read first because it decides whether the remaining fields exist. Any
			// other version stops after numGlyphs.
			this.version = reader.ReadFixed();
			this.numGlyphs = reader.ReadUInt16();
			if (this.version == 0x00010000)
			{
				this.maxPoints = reader.ReadUInt16();
				this.maxContours = reader.ReadUInt16();
				this.maxCompositePoints = reader.ReadUInt16();
				this.maxCompositeContours = reader.ReadUInt16();
				this.maxZones = reader.ReadUInt16();
				this.maxTwilightPoints = reader.ReadUInt16();
				this.maxStorage = reader.ReadUInt16();
				this.maxFunctionDefs = reader.ReadUInt16();
				this.maxInstructionDefs = reader.ReadUInt16();
				this.maxStackElements = reader.ReadUInt16();
				this.maxSizeOfInstructions = reader.ReadUInt16();
				this.maxComponentElements = reader.ReadUInt16();
				this.maxComponentDepth = reader.ReadUInt16();
			}
		}

		internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
		{
			// The 6 bytes cover the 4-byte fixed version plus the 2-byte glyph count.
			writer.Length = 6;
			writer.WriteFixed(this.version);
			writer.WriteUInt16(this.numGlyphs);
			if (this.version == 0x00010000)
			{
				// The 26 bytes are the thirteen ushort fields below, at 13 × 2.
				writer.Length += 26;
				writer.WriteUInt16(this.maxPoints);
				writer.WriteUInt16(this.maxContours);
				writer.WriteUInt16(this.maxCompositePoints);
				writer.WriteUInt16(this.maxCompositeContours);
				writer.WriteUInt16(this.maxZones);
				writer.WriteUInt16(this.maxTwilightPoints);
				writer.WriteUInt16(this.maxStorage);
				writer.WriteUInt16(this.maxFunctionDefs);
				writer.WriteUInt16(this.maxInstructionDefs);
				writer.WriteUInt16(this.maxStackElements);
				writer.WriteUInt16(this.maxSizeOfInstructions);
				writer.WriteUInt16(this.maxComponentElements);
				writer.WriteUInt16(this.maxComponentDepth);
			}

			checkSum = null;
			return writer.Length;
		}

		internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs)
		{
			// All fields are value types, so the shallow copy is independent of this instance and
			// keeps the unreduced values, including numGlyphs.
			return (TrueTypeOpenFontTable) this.MemberwiseClone();
		}

		internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
		{
		}
	}
}
