using System;
using System.Collections.Generic;

internal sealed class RasterState
{
	private short[] coefficients;
	private bool isActive;
	private readonly byte[] buffer;
	private byte currentByte;
	private uint position;
	private uint length;
	private bool flag;
	private byte state;
	/// <summary>
	/// The coefficient array holds 384 entries and can be swapped later through SetCoefficients.
	/// </summary>
	public RasterState()
	{
		buffer = new byte[16];
		SetCoefficients(new short[384]);
	}
	public short[] GetCoefficients()
	{
		return coefficients;
	}
	public void SetCoefficients(short[] value)
	{
		coefficients = value;
	}
	public bool GetIsActive()
	{
		return isActive;
	}
	public void SetIsActive(bool value)
	{
		isActive = value;
	}
	public byte[] GetBuffer()
	{
		return buffer;
	}
	public byte GetCurrentByte()
	{
		return currentByte;
	}
	public void SetCurrentByte(byte value)
	{
		currentByte = value;
	}
	public uint GetPosition()
	{
		return position;
	}
	public void SetPosition(uint value)
	{
		position = value;
	}
	public uint GetLength()
	{
		return length;
	}
	public void SetLength(uint value)
	{
		length = value;
	}
	public bool GetFlag()
	{
		return flag;
	}
	public void SetFlag(bool value)
	{
		flag = value;
	}
	public byte GetState()
	{
		return state;
	}
	public void SetState(byte value)
	{
		state = value;
	}
}
