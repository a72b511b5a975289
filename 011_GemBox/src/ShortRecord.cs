using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class ShortRecord
{
	/// <summary>
	/// 12 bytes, six 16-bit values, which matches what WriteTo emits.
	/// </summary>
	public static readonly int Size = 12;

	public short Component1;

	public short Component2;

	public short Component3;

	public short Component4;

	public short Component5;

	public short Component6;

	public ShortRecord(short biSize, short biWidth, short biHeight, short biPlanes, short biBitCount, short biSizeImage)
	{
		Component1 = biSize;
		Component2 = biWidth;
		Component3 = biHeight;
		Component4 = biPlanes;
		Component5 = biBitCount;
		Component6 = biSizeImage;
	}

	public void WriteTo(Stream writer)
	{
		// A new BinaryWriter is created per component. Each Write still lands sequentially on the
		// same stream in declaration order.
		new BinaryWriter(writer).Write(Component1);
		new BinaryWriter(writer).Write(Component2);
		new BinaryWriter(writer).Write(Component3);
		new BinaryWriter(writer).Write(Component4);
		new BinaryWriter(writer).Write(Component5);
		new BinaryWriter(writer).Write(Component6);
	}

	public override string ToString()
	{
		return Convert.ToString(Component1) + StringTable.bvwc(-1060707650) + Convert.ToString(Component2) + StringTable.bvwc(-1060707650) + Convert.ToString(Component3) + StringTable.bvwc(-1060707010) + Convert.ToString(Component4) + StringTable.bvwc(-1060707658) + Convert.ToString(Component5) + StringTable.bvwc(-1060707658) + Convert.ToString(Component6);
	}
}
