/*
 * Returns strings by integer id, serving repeats from a concurrent cache and passing misses to
 * ReadString. A nested reader pulls little-endian integers and byte runs from a stream. Decompress
 * expands a run of literal bytes and back-references into an output buffer of known length.
 */
using GemBox.Email;
using GemBox.Email.Mime;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class StringPool
{
    [Flags]
	private enum LoadFlags
	{
		Ready = 0x10
	}

	private sealed class ResourceReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceReader(Stream source)
		{
			stream = source;
			buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return stream;
		}

		public short ReadInt16()
		{

			Fill(2);
			// Little-endian: the bytes 0x34 then 0x12 give 0x1234.
			return (short)(buffer[0] | (buffer[1] << 8));
		}

		public int ReadInt32()
		{

			Fill(4);
			return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		private void Fill(int length)
		{
			// Fill loops because Read may return fewer bytes than asked, and it throws
			// EndOfStreamException if the stream ends before length bytes arrive.
			int num = 0;
			if (length == 1)
			{
				int num2 = stream.ReadByte();
				if (num2 == -1)
				{
					ThrowEndOfStream();
				}

				buffer[0] = (byte)num2;
				return;
			}

			while (true)
			{
				int num3 = stream.Read(buffer, num, length - num);
				if (num3 == 0)
				{
					ThrowEndOfStream();
				}

				num += num3;
				if (num >= length)
				{
					break;
				}

			}
		}

		public void Close()
		{
			Stream current = stream;
			// The field is cleared before closing, so a second Close finds null and does nothing.
			stream = null;
			current?.Close();
			buffer = null;
		}

		public byte[] ReadBytes(int count)
		{

			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			byte[] array = new byte[count];
			int num = 0;
			do
			{
				int num2 = stream.Read(array, num, count);
				if (num2 == 0)
				{
					break;
				}

				num += num2;
				count -= num2;
			}
			while (count > 0);
			// A stream that ends early yields a shorter array instead of an exception.
			if (num != array.Length)
			{
				byte[] array2 = new byte[num];
				Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}

			return array;
		}
	}

	private static LoadFlags flags;

	private static byte[] publicKeyToken;

	private static int state;

	private static int key;

	private static short keyLength;

	private static int seed;

	private static ConcurrentDictionary<int, string> cache;

	private static byte[] sharedKey;

	private static ResourceReader reader;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringPool()
	{
		int num = -1045853934;
		int num2 = -505866355 + num;
		
		cache = new ConcurrentDictionary<int, string>();
		flags |= LoadFlags.Ready;
		seed += -~~-~-(-~-~~((num ^ 614767259) - num2));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		if (cache.TryGetValue(id, out var value))
		{
			return value;
		}

		return ReadString(id, true);
	}

	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try
		{
			return assembly.GetName();
		}
		catch
		{
			return new AssemblyName(assembly.FullName);
		}
	}

	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		byte[] array = assemblyName.GetPublicKeyToken();
		if (array != null && array.Length == 0)
		{
			array = null;
		}

		return array;
	}

	private static void Decompress(byte[] input, int position, byte[] output)
	{
		int i = 0;
		int mask = 0;
		int bits = 0;
		// Starting at 128 makes the first shift reach 256, which loads the first flag byte; each
		// flag byte then governs the next eight items, lowest bit first.
		mask = 128;
		int length = output.Length;
		while (i < length)
		{
			if ((mask <<= 1) == 256)
			{
				mask = 1;
				bits = input[position++];
			}

			if ((bits & mask) != 0)
			{
				// A set flag marks a two-byte back-reference: the top 6 bits give a length from 3
				// to 66, and the low 10 bits give the distance. For example, 0x14 0x05 gives
				// length 8 and distance 5. The copy goes byte by byte, so it may overlap itself
				// and repeat a pattern.
				int count = (input[position] >> 2) + 3;
				int distance = ((input[position] << 8) | input[position + 1]) & 0x3FF;
				position += 2;
				int source = i - distance;
				// A distance reaching before the start of the output stops decoding, and the rest
				// of the output stays zero.
				if (source < 0)
				{
					return;
				}

				while (--count >= 0 && i < length)
				{
					output[i++] = output[source++];
				}
			}
			else
			{
				output[i++] = input[position++];
			}
		}
	}
}
