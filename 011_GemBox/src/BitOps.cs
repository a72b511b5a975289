using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed class BitOps
{
	/// <summary>
	/// Expects at least four elements; the values are not masked, so a negative short fills the
	/// higher bits through sign extension.
	/// </summary>
	public static int ReadInt32(short[] values)
	{
		return (int)values[0] << 24 | (int)values[1] << 16 | (int)values[2] << 8 | (int)values[3];
	}

	public static int ReadInt16(short[] values)
	{
		return (int)values[0] << 8 | (int)values[1];
	}

	public static long ShiftLeft64(long value, int count)
	{
		return value << count;
	}

	public static long ShiftRight64(long value, int count)
	{
		return value >> count;
	}

	/// <summary>
	/// The result is masked to the low 8 bits, so for example 0x1F0 shifted left by 4 gives 0x1F00
	/// and returns 0.
	/// </summary>
	public static int ShiftAndMask(int value, int count, int direction)
	{
		if (direction == 0)
		{
			value <<= count;
		}
		else
		{
			value >>= count;
		}
		return value & 255;
	}

	public static int ReadInt32(byte[] bytes)
	{
		return bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3];
	}
}
