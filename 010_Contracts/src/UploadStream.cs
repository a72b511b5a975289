/*
 * Wraps a stream as a read-only, forward-only source that reports progress and transfer speed on
 * every Read, optionally copying each block read to WriteStream. Speed is sampled at most every
 * 250 ms and averaged over the last four samples to smooth bursts.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Contracts
{
	public class UploadStream : Stream
	{
		long _bytes_read = 0;
		long _bytes_written = 0;
		Stream _stream;
		long _event_id;
		DateTime _last_update = DateTime.MinValue;
		const int SPEED_COUNT = 4;
		List<double> _speeds = new List<double>();
		int _speed_index = 0;
		double _last_speed = -1;
		long _accum_byte_size = 0;

		public UploadStream(Stream stream, long event_id)
		{
			_stream = stream;
			_event_id = event_id;
			Finished = false;
		}

		public Stream WriteStream
		{
			get; set;
		}

		public long EventID
		{
			get { return _event_id; }
		}

		/// <summary>
		/// Fraction of the wrapped stream consumed, so 250 of 1000 bytes gives 0.25; this needs a
		/// stream with a known Length.
		/// </summary>
		public double GetProgress()
		{
			return (double)_bytes_read / (double)_stream.Length;
		}

		#region implemented abstract members of Stream

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override void Flush()
		{
			_stream.Flush();
		}

		public override long Length
		{
			get { return _stream.Length; }
		}

		public bool EOF
		{
			get
			{
				if (_bytes_read >= Length)
					return true;
				return false;
			}
		}

		public bool Finished
		{
			get; set;
		}

		public override long Position
		{
			get
			{
				return _bytes_read;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
		public event HandleProgressChanged OnProgress;

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Until four samples exist, the reported speed is the last average, which starts at
			// -1.
			var speed = _last_speed;
			var progress = _stream.Read(buffer, offset, count);
			_bytes_read += progress; _accum_byte_size += progress;
			var now = DateTime.Now;
			if (WriteStream != null)
			{
				WriteStream.Write(buffer, offset, progress);
			}
			// The first Read only stamps the time; its bytes still count towards the first sample.
			if (_last_update != DateTime.MinValue)
			{
				var deltaT = now - _last_update;
				if (deltaT.TotalMilliseconds > 250)
				{
					//Calulcate the transfer speed
					double new_speed = _accum_byte_size / deltaT.TotalSeconds;

					// A ring of SPEED_COUNT entries, grown by Add at first and then overwritten in
					// order.
					if (_speed_index >= _speeds.Count)
					{
						_speeds.Add(new_speed);
					}
					else
					{
						_speeds[_speed_index] = new_speed;
					}

					_speed_index++;
					if (_speed_index >= SPEED_COUNT)
					{
						_speed_index = 0;
					}
					if (_speeds.Count == SPEED_COUNT)
					{
						speed = 0;
						//Calculate the average speed over SPEED_COUNT get progress occurences (to eliminate bursting)
						foreach (var speed_count in _speeds)
						{
							speed += speed_count;
						}
						speed /= _speeds.Count;
						_last_speed = speed;
					}
					_accum_byte_size = 0;
					_last_update = DateTime.Now;
				}
			}
			else
			{
				_last_update = DateTime.Now;
			}

			// Reports the requested count rather than the bytes actually read, together with the
			// running total and the length.
			if (OnProgress != null)
				OnProgress(this, count, _bytes_read, Length, speed);

			return progress;
		}

		/// <summary>
		/// Writes pass straight through and report -1 as the speed.
		/// </summary>
		public override void Write(byte[] array, int offset, int count)
		{
			_stream.Write(array, offset, count);
			_bytes_written += count;

			if (OnProgress != null)
				OnProgress(this, count, _bytes_written, Length, -1);
		}

		#endregion
	}
}
