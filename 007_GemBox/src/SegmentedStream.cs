/*
 * Reads a list of (position, length) ranges of an inner stream as one continuous sequence. _length
 * holds the bytes left in the current range: 0 means seek to the next range, and -1 means
 * finished. _position indexes the ranges and starts at -1, so the first seek picks range 0.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class SegmentedStream : FilterStream
{
	private readonly KeyValuePair<long, long>[] _positionLengths;
	private long _length;
	
	private int _position = -1;

	public SegmentedStream(KeyValuePair<long, long>[] positionLengths, Stream stream, bool leaveInnerStreamOpen)
		: base(stream, leaveInnerStreamOpen)
	{
		_positionLengths = positionLengths;
	}

	/// <summary>
	/// With ranges (10,3) and (50,2), a Read of 4 takes 3 bytes at 10, seeks to 50, takes 1 and
	/// returns 4. Zero-length ranges are passed over.
	/// </summary>
	public override int Read(byte[] data, int offset, int count)
	{
		var totalRead = count;

		while (count > 0)
		{
			if (_length <= 0)
			{
				if (_length != 0)
				{
					break;
				}

				if (SeekEndOfPositionNextPositionGetLength())
				{
					_length = -1;
					break;
				}

				continue;
			}

			var localSize = (int)Math.Min(count, _length);
			
			var size = GetBaseStream().Read(data, offset, localSize);
			
			if (size == 0)
			{
				_length = -1;
				break;
			}

			offset += size;
			count -= size;
			_length -= size;
		}

		return totalRead - count;
	}

	public override int ReadByte()
	{
		while (_length <= 0)
		{
			if (_length == 0)
			{
				if (SeekEndOfPositionNextPositionGetLength())
				{
					_length = -1;
					return -1;
				}
			}
			else
			{
				return -1;
			}
		}

		var result = GetBaseStream().ReadByte();

		if (result < 0)
		{
			_length = -1;
			return -1;
		}

		--_length;
		return result;
	}

	private bool SeekEndOfPositionNextPositionGetLength()
	{
		++_position;

		if (_position == _positionLengths.Length)
		{
			return true;
		}

		var positionLength = _positionLengths[_position];

		GetBaseStream().Position = positionLength.Key;
		_length = positionLength.Value;

		return false;
	}
}
