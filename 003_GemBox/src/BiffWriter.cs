using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using GemBox.Spreadsheet.Charts;


/// <summary>
/// The width written is set by the method name, not the parameter type. WriteByte and WriteShort
/// both take int, so callers must choose the method that matches the field size.
/// </summary>
internal interface BiffWriter
{
	void WriteByte(int value);
	void WriteShort(int value);
	void WriteInt(int value);
	void WriteLong(long value);
	void WriteDouble(double value);
	void Write(byte[] buffer);
	void Write(byte[] buffer, int offset, int count);
}
