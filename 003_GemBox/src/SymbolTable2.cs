/*
 * Reads a count followed by that many tag-and-offset records. It then reads each tag's table at
 * the start offset plus that record's offset and stores it by tag, remembering the first tag as
 * the default.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class SymbolTable2 : Dictionary<FourCharTag, TableDirectory>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FourCharTag defaultTag;

	private SymbolTable2(FourCharTag conditionalFormattingNameId)
	{
		this.defaultTag = conditionalFormattingNameId;
	}

    public static SymbolTable2 Load(ByteReader reader, long streamMemoryStartOffset)
    {
		reader.Seek(streamMemoryStartOffset, System.IO.SeekOrigin.Begin);
		var conditionalFormattingNamesCount = reader.ReadUInt16();
		var conditionalFormattingNameIds = new FourCharTag[conditionalFormattingNamesCount];
		var conditionalFormattingDataOffSets = new ushort[conditionalFormattingNamesCount];
		// All records are read before any table is, while the reader is still positioned on the
		// record list.
		for (var i = 0; i < conditionalFormattingNameIds.Length; i++)
		{
			conditionalFormattingNameIds[i] = (FourCharTag)reader.ReadUInt32();
			conditionalFormattingDataOffSets[i] = reader.ReadUInt16();
		}

		// With a count of zero, no instance is created and Load returns null.
		SymbolTable2 conditionalFormattingNames = null;
		for (var i = 0; i < conditionalFormattingNamesCount; i++)
		{
			var conditionalFormattingNameId = conditionalFormattingNameIds[i];
			if (i == 0)
			{
				conditionalFormattingNames = new SymbolTable2(conditionalFormattingNameId);
			}

			var conditionalFormattingName = TableDirectory.Read(conditionalFormattingNameId, reader, streamMemoryStartOffset + conditionalFormattingDataOffSets[i]);
			// Add throws if a tag repeats.
			conditionalFormattingNames.Add(conditionalFormattingNameId, conditionalFormattingName);
		}

		return conditionalFormattingNames;
    }

	/// <summary>
	/// Looks up the table for the first tag that Load read.
	/// </summary>
	public TableDirectory GetDefaultValue() => this[this.defaultTag];
}
