using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class Rc4Cipher
{
	private int indexI;

	private int indexJ;

	private byte[] key;

	private readonly byte[] state = new byte[256];

	private Rc4Cipher()
	{
	}

	public static Rc4Cipher Create()
	{
		return new Rc4Cipher();
	}

	public byte[] GetKey()
	{
		return key;
	}

	/// <summary>
	/// Setting a key always restarts the keystream from the beginning.
	/// </summary>
	public void SetKey(byte[] value)
	{
		key = value;
		Initialize();
	}

	private void Initialize()
	{
		indexI = 0;
		indexJ = 0;
		for (int i = 0; i < state.Length; i++)
		{
			state[i] = (byte)i;
		}
		int keyIndex = 0;
		int swapIndex = 0;
		for (int j = 0; j < state.Length; j++)
		{
			// Key scheduling. The key must be non-empty, since key[0] is read on the first pass
			// before any modulo.
			swapIndex = (key[keyIndex] + state[j] + swapIndex) & 0xFF;
			byte temp = state[j];
			state[j] = state[swapIndex];
			state[swapIndex] = temp;
			keyIndex = (keyIndex + 1) % key.Length;
		}
	}

	/// <summary>
	/// The keystream state carries over between calls, so bytes must be transformed in stream
	/// order. The same call both encrypts and decrypts. Input and output may be the same buffer
	/// because each byte is read before its slot is written.
	/// </summary>
	public void Transform(byte[] input, int inputOffset, byte[] output, int outputOffset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			indexI = (indexI + 1) & 0xFF;
			indexJ = (state[indexI] + indexJ) & 0xFF;
			byte temp = state[indexI];
			state[indexI] = state[indexJ];
			state[indexJ] = temp;
			output[i + outputOffset] = (byte)(input[i + inputOffset] ^ state[(state[indexI] + state[indexJ]) & 0xFF]);
		}
	}

	public void Transform(byte[] buffer, int offset, int count)
	{
		Transform(buffer, offset, buffer, offset, count);
	}

	public void Transform(byte[] buffer)
	{
		Transform(buffer, 0, buffer, 0, buffer.Length);
	}
}
