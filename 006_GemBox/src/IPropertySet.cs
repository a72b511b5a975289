using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Xml;

internal interface IPropertySet
{
	BitDepth4? GetNullableLongValue();
	PngColorType? GetNullableColorValue();
	ScanlineFilter? GetNullableTextValue();
	fnf GetStyleValue();
	int GetIntValue();
	float? GetNullableFloatValue();
	ColorSpace4 GetAlignmentValue();
	byte GetByteValue();
	InterlaceMode? GetNullableDecimalValue();
	bool GetBoolValue();
	ChunkExclusion? GetNullableExclusionValue();
	ClearMode GetSaveMode();
}
