using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal sealed class Triangle
{
	private readonly ushort firstIndex;
	private readonly ushort secondIndex;
	private readonly ushort thirdIndex;

	public Triangle(ushort firstIndex, ushort secondIndex, ushort thirdIndex)
	{
		this.firstIndex = firstIndex;
		this.secondIndex = secondIndex;
		this.thirdIndex = thirdIndex;
	}

	public ushort GetFirstIndex()
	{
		return firstIndex;
	}

	public ushort GetSecondIndex()
	{
		return secondIndex;
	}

	public ushort GetThirdIndex()
	{
		return thirdIndex;
	}
}
